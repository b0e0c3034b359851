/*
 * Continue dialog body. On enable it shows the gem cost of the next continue and the player's gem
 * total. SetBody shows one chest icon per collected chest.
 */
using UnityEngine;
using System.Collections.Generic;

public class dialog_body_continue : UIParts2 {
	public UILabel _NeedStoneValueLabel;
	public UILabel _HaveStoneValueLabel;
	public GameObject _ChestRoot;
	private SwitcherRoot[] _ChestSwitchers = new SwitcherRoot[0];
	
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		// The switchers are collected and hidden only on the first enable; later enables reuse the
		// cached array.
		if( _ChestSwitchers.Length == 0 ){
			_ChestSwitchers = _ChestRoot.GetComponentsInChildren<SwitcherRoot>(true);
			for(int i=0;i<_ChestSwitchers.Length;i++){
				_ChestSwitchers[i].gameObject.SetActive(false);
			}
		}
		//表示更新
        int need_dia = SingletonPhotonMonoBehaviour<BattleStage>.instance.continueCount + 1;
        _NeedStoneValueLabel.text = (SingletonPhotonMonoBehaviour<BattleStage>.instance.continueDiaLimit > need_dia) ? need_dia.ToString() : "5";
		// "{0:#,0}" adds thousands separators, so 12345 shows as "12,345".
		_HaveStoneValueLabel.text = string.Format("{0:#,0}",UserDataManagerBase.t_user.dia_all);
	}
	/// <summary>
	/// Chest i uses switcher i, so there must be at least as many switchers as chests. Switchers
	/// past the chest count stay hidden.
	/// </summary>
	public void SetBody( List<StData> getChests ){
		for(int i=0;i<getChests.Count;i++){
			if( getChests[i].isRare ){
				_ChestSwitchers[i].Activate("Spr_Box_Rare");
			}
			else{
				_ChestSwitchers[i].Activate("Spr_Box_Normal");
			}
			_ChestSwitchers[i].gameObject.SetActive(true);
		}
	}
	
	public void OnClickAgreement(){
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1,1,0.0f,false,-1,0.05f);
		//多押し防止
		_UIButtonDic["Btn_Info"].GetComponent<BoxCollider>().enabled = false;
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(0.5f,()=>{
				_UIButtonDic["Btn_Info"].GetComponent<BoxCollider>().enabled = true;
			});
		
		// ダイアログの"詳細"Webページ表示
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.publisher.example/aos/soularms.html", null);

	}
}
