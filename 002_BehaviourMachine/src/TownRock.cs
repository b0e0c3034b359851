/*
 * Static helpers show or hide the exclusive-password panel in whichever scene is current: the town
 * menu's lbl_TownPass label or the battle map's townRockObj. Any other scene logs an error.
 */
using UnityEngine;

public class TownRock : MonoBehaviour {

	public static void ShowTownRockUI()
	{
		// 排他パスのラベルにパスをセットしてから表示フラグを立てる

		if(SceneManager._isTownScene)
		{
			Panel_TownMenu.instance._UILabelDic["lbl_TownPass"].text = UserDataManager._ExclusivePassword;
			
			// The label's parent object is what gets toggled, not the label itself.
			Panel_TownMenu.instance._UILabelDic["lbl_TownPass"].transform.parent.gameObject.SetActive(true);
		}
		else if (SceneManager._isBattleMapScene)
		{
			BattleMapScene.instance.townRockText.text = UserDataManager._ExclusivePassword;
			
			BattleMapScene.instance.townRockObj.SetActive(true);
		}
		else Debug.LogError("タウンロックの遷移が不正です");
	}

	public static void HideTownRockUI()
	{
		if(SceneManager._isTownScene)
		{
			Panel_TownMenu.instance._UILabelDic["lbl_TownPass"].transform.parent.gameObject.SetActive(false);
		}
		else if (SceneManager._isBattleMapScene)
		{
			BattleMapScene.instance.townRockObj.SetActive(false);
		}
		else Debug.LogError("タウンロックの遷移が不正です");
	}
}
