/*
 * A panel for spending gold to raise the blacksmith level. On open it binds the exec button to Run
 * and a back handler that hides that button, then calls Refresh. Refresh looks up the cost row for
 * the current smith_lv and fills the before and after labels. Run checks the player's gold and
 * sends ApiSmithInvest, then calls Refresh again on success.
 */
using UnityEngine;

public class Body_BlackSmith_Invest : UIBody
{
    public MSmithInvest msi;

	protected override void OnOpen ()
	{
		TownUIManager.instance. SetExecButton ("投資", Run);
		TownUIManager.instance. AddOnClickBack (() => {
			TownUIManager.instance. HideExecButton ();
		});


		Refresh ();
	}

	public void Refresh(){
		// Run reads msi.gold, so Refresh must run first; OnOpen guarantees this.
		msi = DatabaseHelper.GetSmithInvest(UserDataManagerBase.t_user.smith_lv);

		_UILabelDic[  "hukidasi/Label_NPC_message"].text = "投資しますか？";

		_UILabelDic[  "before/Label_name"].text = "鍛冶屋";
		_UILabelDic[  "before/Label_bonus"].text = "現在";
		_UILabelDic[  "before/Label_instLv"].text = UserDataManagerBase.t_user.smith_lv.ToString();


		_UILabelDic[  "after/Label_name"].text = "鍛冶屋";
		_UILabelDic[  "after/Label_bonus"].text = "投資後";
		_UILabelDic[  "after/Label_instLv"].text = (UserDataManagerBase.t_user.smith_lv + 1).ToString();



		_UILabelDic[  "Label_value_root/Label_value"].text = msi.gold.ToString();


		if (UserDataManagerBase.t_user.gold < msi.gold) {
			if (msi.gold != 0) {
				_UILabelDic[  "hukidasi/Label_NPC_message"].text = "ゴールドが不足しているようです。";
			}
		}

		// A cost of zero is treated as the maximum level, so the after column and the exec button
		// are hidden.
		if (msi.gold == 0) {
			_UILabelDic [ "hukidasi/Label_NPC_message"].text = "Lvは最大です。";

			_UILabelDic [ "after/Label_name"].gameObject.SetActive (false);
			_UILabelDic [ "after/Label_bonus"].gameObject.SetActive (false);
			_UILabelDic [ "after/Label_instLv"].gameObject.SetActive (false);
			_UISpriteDic["after/Sprite"].gameObject.SetActive(false);

			TownUIManager.instance.HideExecButton();
		}
	}

	public void OverLv(){

	}

	public void Run(){
		if (UserDataManagerBase.t_user.gold < msi.gold) {
			DialogManager.OpenDialogOneButton ("鍛冶屋", "ゴールドが不足しています。");
		} else {

			var api = new ApiSmithInvest ();

			api.SendRequest (() => {

				_UILabelDic[  "hukidasi/Label_NPC_message"].text = "さらに投資しますか？";
				// Reloads msi from t_user.smith_lv so the labels and cost follow the level the
				// user data now holds.
				Refresh();

				DialogManager.OpenDialogOneButton ("鍛冶屋", "投資しました。","OK");

			},
			() => {
				DialogManager.OpenDialogOneButton ("鍛冶屋", "Goldが不足しています。","OK");
			});
		}

	}



}
