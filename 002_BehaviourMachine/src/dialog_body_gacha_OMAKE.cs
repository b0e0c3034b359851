/*
 * Fills the gacha bonus dialog body. It puts the last gacha's name into the title label, adding a
 * run count for multi-draws. It then hides eight icon slots and, in a deferred callback, shows the
 * bonus in the first slot. The deferred action takes at most one branch, so at most one slot
 * becomes visible, and it then flags the grid for repositioning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class dialog_body_gacha_OMAKE : UIParts2
{
	private List<parts_all_icon> partsAllIcon = new List<parts_all_icon>();
	public void SetBody(TGachaBonus bonus)
	{
		
		// ガチャの名称を取得
		MGachaTerm gachaTerm = DatabaseHelper.GetGachaTerm(UserDataManager.LastGachaId);
		// 取得できたら、文言置換
		if (gachaTerm != null)
		{
			string gachaName = gachaTerm.name;
			// For example, a ten-draw of a gacha named N becomes N連続10回, while a single draw keeps
			// the bare name.
			if (Panel_Gacha._Times > 1) gachaName += "連続" + Panel_Gacha._Times + "回";
			// Body_OMAKEのタイトル部分のガチャ名さし替え
			_UILabelDic["lbl_txt"].text = _UILabelDic["lbl_txt"].text.Replace("<gacha_thaeme>", gachaName);
		}
		
		// Slot names are numbered from 1, so index i holds parts_all_icon_(i+1). Every slot starts
		// hidden so that only the bonus chosen below is shown.
		for (int i = 0; i < 8; i++)
		{
			partsAllIcon.Add(this.GetParts<parts_all_icon>("parts_all_icon_" + (i + 1)));
			partsAllIcon[i].SetActive(false);
		}
		int materialAndSkillCount = 0;
		
		MMaterial mMaterial = bonus.GetMaterial();
		MEquip mEquip = bonus.GetEquip();
		MSkill mSkill = bonus.GetSkill();
		MItem mItem = bonus.GetItem();
		
		// Branch order sets priority. Commodity type 1 wins over any resolved material, equip,
		// skill or item. The ticket check and the type 21 check are reached only when all four
		// getters returned null. Equip and skill icons get no count label.
		Action action = () => {
			// エリアコインのガチャの場合
			if(bonus.bonus_commodity_type == 1)
			{
				Debug.LogError ("commodityType = " +1 + " commodityId = " +bonus.bonus_commodity_id);
				partsAllIcon[materialAndSkillCount].SetEtcIcon(1,bonus.bonus_commodity_id,string.Empty);
				partsAllIcon[materialAndSkillCount].SetActive(true);
				partsAllIcon[materialAndSkillCount].SetLabel ("x" + bonus.bonus_commodity_num);
				materialAndSkillCount++;
			}
			else if (mMaterial != null)
			{
				partsAllIcon[materialAndSkillCount].SetMMaterial(mMaterial, string.Empty);
				partsAllIcon[materialAndSkillCount].SetActive(true);
				partsAllIcon[materialAndSkillCount].SetLabel("x" + bonus.bonus_commodity_num);
				materialAndSkillCount++;
			}
			else if (mEquip != null)
			{
				partsAllIcon[materialAndSkillCount].SetMEquip(mEquip, string.Empty);
				partsAllIcon[materialAndSkillCount].SetActive(true);
				materialAndSkillCount++;
			}
			else if (mSkill != null)
			{
				partsAllIcon[materialAndSkillCount].SetMSkill(mSkill, string.Empty);
				partsAllIcon[materialAndSkillCount].SetActive(true);
				materialAndSkillCount++;
			}
			else if (mItem != null)
			{
				partsAllIcon[materialAndSkillCount].SetMItem(mItem, string.Empty);
				partsAllIcon[materialAndSkillCount].SetActive(true);
				partsAllIcon[materialAndSkillCount].SetLabel("x" + bonus.bonus_commodity_num);
				materialAndSkillCount++;
			}
			// 遺志の結晶ガチャの場合
			else if(bonus.bonus_commodity_type == (int)CommodityType.m_gacha_ticket)
			{
				Debug.LogError ("commodityType = " +16 + " commodityId = " +bonus.bonus_commodity_id);
				partsAllIcon[materialAndSkillCount].SetLabel("x" + bonus.bonus_commodity_num);
				partsAllIcon[materialAndSkillCount].SetEtcIcon(16,bonus.bonus_commodity_id,string.Empty);
				partsAllIcon[materialAndSkillCount].SetActive(true);
				materialAndSkillCount++;
			}
			// 経験値ガチャの場合
			else if(bonus.bonus_commodity_type == 21)
			{
				Debug.LogError ("commodityType = " +21 + " commodityId = " +bonus.bonus_commodity_id);
				partsAllIcon[materialAndSkillCount].SetLabel("x" + bonus.bonus_commodity_num);
				partsAllIcon[materialAndSkillCount].SetCommodity(21,bonus.bonus_commodity_id,"x" + bonus.bonus_commodity_num);
				partsAllIcon[materialAndSkillCount].SetActive(true);
				materialAndSkillCount++;
			}
			_UIGridDic["W_GetOMAKE_Grid"].repositionNow = true;
		};
		// The icon work is deferred through GameCoreRoot with a wait argument of 1 rather than run
		// inline, so the captured counter and bonus values are read when it fires.
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 1, action);
	}
	/// <summary>
	/// Coroutine helper that yields one frame, invokes action if one was given, then yields one
	/// more frame.
	/// </summary>
	private IEnumerator WaitFlame(System.Action action = null) {
		yield return 0;
		if (action != null) {
			action();
		}
		yield return 0;
	}
}
