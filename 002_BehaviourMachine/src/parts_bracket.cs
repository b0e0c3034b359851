using UnityEngine;

/**
	parts_bracket
		対戦ブラケット
*/
public class parts_bracket
	: UIParts2 {

}
