/*
 * A list part that, on Awake, looks up the scroll controller registered as scr_list and exposes it
 * through a public field.
 */
using UnityEngine;

/**
	parts_center_list
*/
public class parts_center_list
	: UIParts2 {

	/** コンストラクタ */
	public parts_center_list(){}

	/** override Awake */
	protected override void AwakeRun () {

		base.AwakeRun();

		_ScrollController = _ScrollControllerDic["scr_list"];
    }

	public ScrollController _ScrollController;
}
