/*
 * A button in the slot-selection dialog that stores an equipment, one of its slots, the skill to
 * put there and a completion callback. The button variant shown depends on whether the slot is
 * empty or holds an active or passive skill. Pressing it closes the current dialog and opens
 * either a "same skill already set" notice, an exchange confirmation or a set-into-empty
 * confirmation, passing on the stored data and callback.
 */
using UnityEngine;

/// <summary>
/// スキルスロット選択ボタンパーツ
/// </summary>
public class parts_skill_slot_select_button : UIParts2
{
	//装備ユーザーデータ
	public TUserEquip _TUserEquip;
	//スキルユーザーデータ
	public TUserEquipSlot _TUserEquipSlotSelf;
	//セット変更するスキル
	public TUserSkill _TUserSkill;

	//API成功時のコールバック（セット終了時）
	private System.Action _OnApiSuccess;
	//アクティブスキルスロットかどうか
	public bool _IsActiveSkillSlot = false;

	/// <summary>
	/// Awake時の実装ルーチン
	/// </summary>
	protected override void AwakeRun ()
	{
		base.AwakeRun ();

		// Handlers are wired once on Awake but read the fields when clicked, so SetTUserEquipSlot
		// must run before any press.
		_UIButtonDic["btn_active"].SetOnClick (
			delegate(){
			DialogManager.Close();

			//同じスキルがあるか確認する。
			if(_TUserEquipSlotSelf.skill_id == _TUserSkill.skill_id){
				// Putting a skill into a slot that already holds the same skill_id only shows a
				// one-button notice, and no API dialog opens.
				DialogManager.OpenDialogOneButton("セットするスロットにはすでに同じスキルが装着されています。",string.Empty,"確認" ,delegate(){
					DialogManager.Close();
				} );

			}else
			{

				// _OnApiSuccess is passed on untouched, so the caller's refresh runs only once the
				// exchange dialog calls it.
				DialogManager.OpenSkillSetExchangeConfirm(_TUserEquipSlotSelf,_TUserSkill,_TUserEquip,_OnApiSuccess);
			}
		});

		_UIButtonDic["btn_passive"].SetOnClick (
			delegate(){
			DialogManager.Close();
			//同じスキルがあるか確認する。
			if(_TUserEquipSlotSelf.skill_id == _TUserSkill.skill_id){
				DialogManager.OpenDialogOneButton("セットするスロットにはすでに同じスキルが装着されています。",string.Empty,"確認" ,delegate(){
					DialogManager.Close();
				} );
				
			}else
			{
				DialogManager.OpenSkillSetExchangeConfirm(_TUserEquipSlotSelf, _TUserSkill,_TUserEquip, _OnApiSuccess);
			}
		});

		// An empty slot needs no duplicate check and goes straight to the set-into-empty
		// confirmation.
		_UIButtonDic["btn_empty"].SetOnClick (delegate() {
			DialogManager.Close();
			DialogManager.OpenSkillSetToEmpty(_TUserEquipSlotSelf, _TUserSkill,_TUserEquip, _OnApiSuccess);
		});
	}

	/// <summary>
	/// 選択ボタン用のスキルデータをセットする
	/// </summary>
	/// <param name="aTUserEquip"> </param>
	/// <param name="aTUserEquipSlot"> </param>
	/// <param name="aTUserSkillAfter"> </param>
	/// <param name="aOnApiSuccess"> </param>
	public void SetTUserEquipSlot ( TUserEquip aTUserEquip,TUserEquipSlot aTUserEquipSlot ,TUserSkill aTUserSkillAfter , System.Action aOnApiSuccess){
		_TUserEquip = aTUserEquip;
		_TUserSkill = aTUserSkillAfter;
		_TUserEquipSlotSelf = aTUserEquipSlot;
		_OnApiSuccess = aOnApiSuccess;
		

		// A slot with no skill shows the empty button with no icon, and _IsActiveSkillSlot keeps
		// its previous value.
		if(aTUserEquipSlot.Skill == null){

			_SwitcherRootDic["swt_btn"].Activate("btn_empty");
			_UITextureDic["tex_skill_icon"].gameObject.SetActive(false);

		}else{




			// Active or passive is decided from the skill currently in the slot: active_flag 1
			// selects the active button.
			if(_TUserEquipSlotSelf.Skill.active_flag == 1){
				//アクティブスキルスロット
				_IsActiveSkillSlot = true;
				_SwitcherRootDic["swt_btn"].Activate("btn_active");
			}else{
				//パッシブスキルスロット
				_IsActiveSkillSlot = false;
				_SwitcherRootDic["swt_btn"].Activate("btn_passive");
			}

			// The 128-pixel icon of the slot's current skill is shown, not the incoming skill's
			// icon.
			_UITextureDic["tex_skill_icon"].mainTexture = _TUserEquipSlotSelf.Skill.LoadIconImage128();
		}
	}

}
