/*
 * Shows the outcome of the last gacha draw and sets up what the player can do next. On enable the
 * exec button becomes a retry when the term allows one; otherwise it becomes a confirm that goes
 * back outside the tutorial. On the first update the labels and icons are filled from the user
 * data manager, and the back button is set to reopen the gacha panel. After the results appear, a
 * bonus dialog and then a weapon bonus dialog may open in sequence, each after a one-second input
 * block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Panel_GachaResult : UIParts2
{
	// 結果に表示する説明文言
	public UILabel _CaptionLbl;

	// 消費したガチャポイント
	public UILabel _GachaPointLbl;

	// 消費したダイヤ数
	public UILabel _DiaNumLbl;

	// 所持装備数
	public UILabel _PossessionNumLbl;
	
	// 装備数上限オーバー表記
	public UILabel _EquipNumOverLbl;

	public ScrollController _scroll;

	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		Panel_Badge_Btn.instance.SetActive(true);

		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

		// The retry hands the exec button's hide and show methods to Panel_Gacha.OnGachaRetry as
		// callbacks.
		if(UserDataManager.LastGachaTerm.IsGachaCanRetry())
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("もう一回！", () => 
			{
				Panel_Gacha.OnGachaRetry(SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton,SingletonMonoBehaviour<TownUIManager>.instance.ShowExecButton);
			});
		}
		else
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("決定",()=>{
				SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
				if(!TutorialManager.IsTutorial())
				{
					SingletonMonoBehaviour<TownUIManager>.instance.Back();
				}
			});
		}
		
	}

	/// <summary>
	/// The exec button is hidden whenever this panel is disabled.
	/// </summary>
	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		ApplyUserData();

		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(()=>{
					// ガチャリザルト画面の 戻るボタン
					// ガチャ画面へ戻る
					SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIGacha")._UIBodyDic["Panel_Gacya"].Open();
				});
	}

	// データ適用
	void ApplyUserData()
	{
		TUser user = UserDataManager.t_user;
		TUserEquip[] tue_ary = UserDataManager.t_user_equip;

		// 所持装備数(最大数)
		_PossessionNumLbl.text = tue_ary.Length + "/" + 100;

		// ガチャ結果
		TGachaResult[] results = UserDataManager.LastGachaResult;

		// ガチャのボーナスデータ
		TGachaBonus gachaBonus = UserDataManager.LastGachaBonus;

		// overEquip becomes true if any shown result's present_box contains "true". substitute
		// collects the results with a non-zero substitute_type for the weapon bonus dialog.
		bool overEquip = false;
		List<TGachaResult> substitute = new List<TGachaResult>();

		// One result uses the enlarged single icon, and anything else uses the scroll view. In
		// both cases, results without master equipment data are skipped.
		if(results.Length == 1)
		{
			_SwitcherRootDic["Swt_Result"].Activate("One_Result");
			TGachaResult result = results[0];
			MEquip equip = result.GetEquip();
			
			if(equip != null)
			{
				if(result.present_box.Contains("true"))
				{
					overEquip = true;
				}
				
				if(result.substitute_type != 0)
				{
					substitute.Add(result);
				}
				
				TUserEquip tUserEquip = UserDataManager.GetTUserEquipByTransactionId(result.user_equip_id);

				// When no user equipment matches the transaction id, a dummy built from the master
				// data lets the icon still render.
				if(tUserEquip == null)
				{
					tUserEquip = equip.GetDummyTUserEquip();
				}
				
				GameObject one_result = _SwitcherRootDic["Swt_Result"].GetSwicherObj("One_Result");
				parts_equip_icon equip_icon = null;

				// ガチャの結果説明
				_UILabelDic["lbl_name"].text = equip.name;
				
				// アイコン画像
				equip_icon = one_result.GetComponentInChildren<parts_equip_icon>();

				if(equip_icon != null)
				{
					equip_icon.transform.SetLocalScale(2f, 2f, 1f);
					equip_icon.SetTUserEquip(tUserEquip, false);
					equip_icon.SetShowLabel(false);

					equip_icon.SetOnLongClick(()=>{
							DialogManager.OpenEquipDetail(tUserEquip, false);
						});
				}
				else
				{
					// The icon is not under the switcher object yet. The condition assigns
					// equip_icon on each check until one is found, then applies the same setup.
					this.WaitThenCallbackRoutine (() => (equip_icon = one_result.GetComponentInChildren<parts_equip_icon>()) != null , () => {
                        equip_icon.transform.SetLocalScale(2f, 2f, 1f);
                        equip_icon.SetTUserEquip(tUserEquip, false);
                        equip_icon.SetShowLabel(false);
                        equip_icon.SetOnLongClick(()=>{
                            DialogManager.OpenEquipDetail(tUserEquip, false);
                        });
                    });
				}
			}
		}
		else
		{
			_SwitcherRootDic["Swt_Result"].Activate("scroll_view");
			NewScrollController scr = _NewScrollControllerDic["scr_icon"];

			// スクロールアイテムの削除
			scr.Clear();
			parts_icon<parts_equip_icon>.ClearButtonFunc();
			
			//　スクロール項目の生成
			for(int i = 0; i < results.Length; i++)
			{
				MEquip equip_data = results[i].GetEquip();
				if(equip_data == null)
				{
					continue;
				}
				
				if(results[i].present_box.Contains("true"))
				{
					overEquip = true;
				}
				
				if(results[i].substitute_type != 0)
				{
					substitute.Add(results[i]);
				}
				
				TUserEquip tUserEquip = UserDataManager.GetTUserEquipByTransactionId( results[i].user_equip_id );
				if(tUserEquip == null)
				{
					tUserEquip = equip_data.GetDummyTUserEquip();
				}
				
				EquipIconData equipIconData = new EquipIconData(tUserEquip);
				equipIconData._LongTapInfo = true;
				scr.CreateNewScrollElement(equipIconData,true);
			}
		}

		// ガチャボーナスがあるならボーナスダイアロックを開く
		if(gachaBonus != null && gachaBonus.bonus_commodity_type != 0)
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, true);
			this.WaitThenCallbackRoutine(1,()=>{
					SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject,false);

					DialogManager.OpenGachaBonus(gachaBonus,()=>{
							CheckWBonusDialog(substitute);
						});
				});
		}
		else
		{
			CheckWBonusDialog(substitute);
		}
		
		if(_EquipNumOverLbl != null)
		{
			_EquipNumOverLbl.gameObject.SetActive(overEquip);
		}

		// リザルト説明文言
		MGachaTerm  gt= DatabaseHelper.GetGachaTerm( UserDataManager.LastGachaId );
		if( gt != null )
		{		
			string caption = gt.name;
			// With a term name N and 10 draws, the caption reads N + "連続10回" + "結果". The count
			// comes from Panel_Gacha._Times, not from the number of results.
			if(Panel_Gacha._Times > 1)
			{
				caption += "連続" + Panel_Gacha._Times + "回";
			}
			_UILabelDic[ "LabelCaption" ].text = caption + "結果";
		}


	}

	/// <summary>
	/// With substitutes, it blocks input for one second and then opens the weapon bonus dialog.
	/// Otherwise it only turns the blocker off.
	/// </summary>
	protected void CheckWBonusDialog(List<TGachaResult> substitute)
	{
		// ウェポンボーナスがあるならボーナスダイアロックを開く
		if(substitute.Count > 0)
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, true);
			this.WaitThenCallbackRoutine(1,()=>{
					SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject,false);

					DialogManager.OpenGachaWBonus(substitute.ToArray());
				});
		}
		else
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, false);
		}
	}


	public void OnGachaAgain()
	{
	}

	// 戻るボタン
	public void OnBack()
	{
	}
}
