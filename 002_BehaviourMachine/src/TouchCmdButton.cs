/*
 * Passes a button press to TouchPointer's skill or weapon-change handler, chosen by the
 * Inspector-set _ButtonType.
 */
using UnityEngine;

public class TouchCmdButton : MonoBehaviour {
	
	public enum ButtonType{
		skill,
		change_weapon,
	}
	public ButtonType _ButtonType;
	
	public void RunMethod(){
		switch(_ButtonType){
		case ButtonType.skill:
			TouchPointer.instance.OnSkill();
			break;
		case ButtonType.change_weapon:
			TouchPointer.instance.OnChangeWeapon();
			break;
		}
	}
}
