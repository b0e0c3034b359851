/*
 * Plays the result of combining a base skill with a material skill. One of the two setters fills
 * both icons, records the base level and stores the close callback. ShowFailOrSuccess counts the
 * levels gained from UserDataManager's data, and ShowLevelUp prepares a hidden level-up effect
 * clone. UpdateRun replays that clone once per gained level, raising the shown level each time,
 * and reveals the tap prompt afterwards. Any input runs the callback and destroys the panel.
 */
using UnityEngine;
using System;

public class Panel_SkillComposition_fx : UIParts2
{
	public GameObject 	_GoFail;
	public GameObject 	_GoSuccess;

	public parts_skill_icon _PartsSkillIconBase;
	public parts_skill_icon _PartsSkillIconMaterial;

	public GameObject 	_GoLevelUpFx;
	public GameObject 	_GoLevelUpFxClone;

	public Action		_OnClose;

	public Transform 	_TraLevelUpPos;

	public int 		_LvUpCount 		= 0;
	public int 		_BeforeLv 		= 0;
	public int 		_LvUp 			= 0;

	GameObject 		_TapScreen;

	bool 			_LvUpFlag 		= false;
	bool 			_TapScreenFlag 	= false;

	//--------------------------------------------------------------
	protected override void OnEnableRun()
	{
		_GoFail.SetActive(false);
		_GoSuccess.SetActive(false);

		_PartsSkillIconBase = GetParts<parts_skill_icon>("parts_skill_icon_base");
		_PartsSkillIconBase.SetButtonCollisionActivate(false);

		_PartsSkillIconMaterial = GetParts<parts_skill_icon>("parts_skill_icon_material");
		_PartsSkillIconMaterial.SetButtonCollisionActivate(false);

		// Found only on the first enable and cached, so later enables reuse the same tap prompt
		// object.
		if(_TapScreen == null)
		{
			_TapScreen = GetParts<parts_TapScreen>("parts_TapScreen").gameObject;
		}

		_TapScreen.transform.localScale = new Vector3( 0.003125f, 0.003125f, 0.003125f );
		_TapScreen.SetActive(false);
	}

	//--------------------------------------------------------------
	public void SetTUserEquipSlot( TUserEquipSlot aTUserEquipSlotBase, TUserSkill aTUserSkillMaterial, Action aOnClose)
	{
		_PartsSkillIconBase.SetTUserEquipSlot( aTUserEquipSlotBase );
		// An active_flag of 1 lights the base frame in its active style; any other value uses the
		// passive style.
		if(aTUserEquipSlotBase.Skill.active_flag == 1)_SwitcherRootDic["swt_CardFx_base"].Activate("bright_Active");
		else _SwitcherRootDic["swt_CardFx_base"].Activate("bright_Passive");

		_PartsSkillIconMaterial.SetTUserSkill( aTUserSkillMaterial );
		_PartsSkillIconMaterial.SetShowLabel(false);
		if(aTUserSkillMaterial.Skill.active_flag == 1)_SwitcherRootDic["swt_CardFx_material"].Activate("bright_Active");
		else _SwitcherRootDic["swt_CardFx_material"].Activate("bright_Passive");

		_OnClose = aOnClose;

		// Starting level; UpdateRun raises it one step per replayed effect, and ShowFailOrSuccess
		// measures the gain against it.
		_BeforeLv = aTUserEquipSlotBase.lv;
	}

	//--------------------------------------------------------------
	public void SetTUserSkill( TUserSkill aTUserSkillBase, TUserSkill aTUserSkillMaterial, Action aOnClose)
	{
		_PartsSkillIconBase.SetTUserSkill( aTUserSkillBase );
		if(aTUserSkillBase.Skill.active_flag == 1)_SwitcherRootDic["swt_CardFx_base"].Activate("bright_Active");
		else _SwitcherRootDic["swt_CardFx_base"].Activate("bright_Passive");
		_PartsSkillIconBase.SetShowLabel(false);

		_PartsSkillIconMaterial.SetTUserSkill( aTUserSkillMaterial );
		_PartsSkillIconMaterial.SetShowLabel(false);
		if(aTUserSkillMaterial.Skill.active_flag == 1)_SwitcherRootDic["swt_CardFx_material"].Activate("bright_Active");
		else _SwitcherRootDic["swt_CardFx_material"].Activate("bright_Passive");

		_OnClose = aOnClose;

		_BeforeLv = aTUserSkillBase.lv;
	}

	//--------------------------------------------------------------
	protected override void UpdateRun ()
	{
		// Any input closes the panel at any point, even mid-animation; Unity destroys the object
		// only at the end of the frame, so the checks below still run this frame.
		if(InputManager.instance.isInput)
		{
			if(_OnClose != null)_OnClose();
			Destroy( gameObject );
		}

		// One gained level is played each time the clone is inactive again: with _BeforeLv 3 and
		// _LvUp 2, two passes show level 4 and then level 5.
		if(_LvUp != 0 && _GoLevelUpFxClone && !_GoLevelUpFxClone.activeSelf)
		{
			//「レベルアップ音」
			SoundManager.instance.PlaySE(1, 20, 0.0f, false, -1, 0.05f);
			_GoLevelUpFxClone.SetActive(true);
			_LvUp--;
			_BeforeLv++;
			_PartsSkillIconBase.SetLevel(_BeforeLv);
		}

		// _TapScreenFlag makes this fire only once; the prompt appears a second after the last
		// gained level has been shown.
		if(  _LvUpFlag && !_TapScreenFlag && _LvUp == 0 && _LvUpCount !=0)
		{
			_TapScreenFlag = true;
			CoroutineExtensions.WaitThenCallbackRoutine(this, wait : 1.0f, callback : () =>
				{
					_TapScreen.SetActive(true);
				} );
		}
	}

	//--------------------------------------------------------------
	void ShowLevelUp()
	{
		_LvUpFlag = true;

		// _LvUp must already have been counted by ShowFailOrSuccess, or no clone is made and
		// UpdateRun plays nothing.
		if(_LvUp != 0)
		{
			_GoLevelUpFxClone = (GameObject)Instantiate(_GoLevelUpFx);
			_GoLevelUpFxClone.transform.parent = _TraLevelUpPos;
			_GoLevelUpFxClone.transform.ResetTransform();

			_GoLevelUpFxClone.SetActive(false);
		}
	}

	//--------------------------------------------------------------
	void ShowFailOrSuccess()
	{
		// Reset so that a repeated call counts from zero rather than adding to an earlier total.
		_LvUp = 0;

		//スキルのこれから見えるようになったものを取得
		if(_PartsSkillIconBase._TUserEquipSlot != null)
		{
			TUserEquipSlot[] attUserEquipSlot = UserDataManager.instance._UserDataUp.visible_t_user_equip_slot;
			if(attUserEquipSlot != null && attUserEquipSlot.Length > 0)
			{
				_GoSuccess.SetActive(true);
				// For an equip slot only the levels of the returned slot above _BeforeLv
				// count as gained.
				_LvUpCount = attUserEquipSlot[0].lv;
				// Adds lv minus _BeforeLv, or nothing when that difference is zero or negative: a
				// slot going from level 3 to level 5 gives 2.
				for( int i = 0; i < attUserEquipSlot[0].lv - _BeforeLv; i ++ )
				{
					_LvUp++;
				}
			}
		}
		else
		if(_PartsSkillIconBase._TUserSkill != null)
		{
			//ソウルの追加がある場合
			TUserSkill[] attUserSkill = UserDataManager.instance._UserDataAdd.visible_t_user_skill;
			// A non-empty added list counts as a result for the base; its first entry supplies the
			// new level.
			if(attUserSkill.Length > 0)
			{
				_GoSuccess.SetActive(true);
				_LvUpCount = attUserSkill[0].lv;
				for( int i = 0; i < attUserSkill[0].lv - _BeforeLv; i ++ )
				{
					_LvUp++;
				}
			}
			else
			{
				//ベースアップの場合
				TUserSkill[] attUserSkillUp = UserDataManager.instance._UserDataUp.visible_t_user_skill;
				//ベースアップはベースと素材が含まれてるので２以上です
				TUserSkill[] attUserSkillUpCurRef = UserDataManager.instance._UserDataUpCurRef.visible_t_user_skill;
				// Entries pair by index with the current-reference list; each entry with num above
				// zero adds its gain, and _LvUpCount keeps the last such level.
				if(attUserSkillUp.Length >= 2)
				{
					for(int i = 0; i < attUserSkillUp.Length; i++)
					{
						TUserSkill tTUserskillUp 	= attUserSkillUp[i];
						if(tTUserskillUp.num > 0)
						{
							TUserSkill tTUserskillUpCurRef 	= attUserSkillUpCurRef[i];
							_LvUpCount = tTUserskillUpCurRef.lv;
							for( int j = 0; j < tTUserskillUpCurRef.lv - _BeforeLv; j ++ )
							{
								_LvUp++;
							}
						}
					}
				}
			}
		}

		// On success the jingle plays after half a second and the tap prompt comes later from
		// UpdateRun; on failure the prompt is scheduled here after one second.
		if(_LvUp != 0)
		{
			CoroutineExtensions.WaitThenCallbackRoutine(this, wait : 0.5f, callback : () =>
				{
					SoundManager.instance.PlayJingle(6, null, -1 );
				} );
			_GoSuccess.SetActive(true);
		}
		else
		{
			CoroutineExtensions.WaitThenCallbackRoutine(this, wait : 0.5f, callback : () =>
				{
					//「システム音」
					SoundManager.instance.PlaySE(2, 25, 0.0f, false, -1, 0.05f);
				} );
			_GoFail.SetActive(true);

			CoroutineExtensions.WaitThenCallbackRoutine(this, wait : 1.0f, callback : () =>
				{
					_TapScreen.SetActive(true);
				} );
		}
	}
}
