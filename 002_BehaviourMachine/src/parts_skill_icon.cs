/*
 * Defines the data that skill icons carry in scroll lists, and the icon part that draws it.
 * SkillIconData holds either an owned skill or an equip slot. For an owned skill it keeps the
 * original plus a copy whose count the icon rewrites. It links back to the icon showing it, so
 * Update can redraw through Substantiate. parts_skill_icon.Substantiate accepts SkillIconData,
 * TUserSkill, TUserEquipSlot or MSkill. It records the skill and its source, resets shared sprites
 * through Init, and draws from the first source present: owned skill, then slot, then master
 * skill. SetMSkillInternal does the common drawing: level label, frame, weapon type, rank and
 * texture.
 */
using UnityEngine;

public class SkillIconData : CountableIconData {
	public TUserSkill _TUserSkillOriginal;  
	public TUserSkill _TUserSkillCopy;      
	public TUserEquipSlot _TUserEquipSlot;  
	public MSkill _MSkill;

	public parts_skill_icon _PartsSkillIcon;

	public bool _SelectedAsSkillCompositionBase = false;
	public bool _SelectedAsSkillCompositionMaterial = false;
	public parts_select_icon _PartsSelectIcon;

	public System.Action _OnSubstantiate;
  
	/// <summary>
	/// The skill master is read from the original, so aTUserSkillOriginal must not be null; the
	/// copy may be null.
	/// </summary>
	public SkillIconData(TUserSkill aTUserSkillOriginal, TUserSkill aTUserSkillCopy) {
		_TUserSkillOriginal = aTUserSkillOriginal;
		_TUserSkillCopy = aTUserSkillCopy;

		_TUserEquipSlot = null;

		_MSkill = _TUserSkillOriginal.Skill;
	}

	/// <summary>
	/// Slot-based data: both skill fields stay null, so Substantiate takes its slot branch for it.
	/// </summary>
	public SkillIconData(TUserEquipSlot aTUserEquipSlot) {
		_TUserSkillOriginal = null;
		_TUserSkillCopy = null;

		_TUserEquipSlot = aTUserEquipSlot;

		_MSkill = _TUserEquipSlot.Skill;
	}

	/// <summary>
	/// Redraws only while the data is linked to an icon, using whatever object that icon last
	/// received.
	/// </summary>
	public void Update() {
		if ( _PartsSkillIcon ) {
			_PartsSkillIcon.Substantiate( _PartsSkillIcon._Obj );
		}
	}
}

public class parts_skill_icon : parts_icon<parts_skill_icon> {
	[System.NonSerialized]
	public TUserEquipSlot _TUserEquipSlot;
	public TUserSkill _TUserSkill;
	
	[System.NonSerialized]
	public MSkill _MSkill;
	public MSkillEffect _MSkillEffect;

	public parts_skill_small_description _PartsSkillSmallDescription;
  
	protected override void OnEnableRun() {
		base.OnEnableRun();

		// Clearing on enable keeps a reused icon from drawing a previous item. Substantiate's
		// drawing falls back on whichever of these fields is non-null.
		Reset();
	}

	public void Reset() {
		_TUserEquipSlot = null;
		_TUserSkill = null;

		_MSkill = null;
	}


	public override parts_popup GetPopup() {
		return _PartsSkillSmallDescription;
	}

	public void TogglePopUp(parts_skill_small_description aPartsSkillSmallDescription) {
		// The description source follows the drawing priority: an owned skill with master data,
		// then the slot, then the master skill. With none of these, only the pivot is set.
		if (aPartsSkillSmallDescription.TogglePopup(this, _UIWidgetMaxDepth.panel.depth + 5, false)) {
			_PartsSkillSmallDescription = aPartsSkillSmallDescription;
			if (_TUserSkill != null && _TUserSkill.Skill != null) {
				aPartsSkillSmallDescription.SetDescription(_TUserSkill);
			}
			else if (_TUserEquipSlot != null) {
				aPartsSkillSmallDescription.SetDescription(_TUserEquipSlot);
			}
			else if (_MSkill != null) {
				aPartsSkillSmallDescription.SetDescription(_MSkill);
			}
			aPartsSkillSmallDescription.SetPivot(GetDir(transform.position, new Vector2(0.6f, 0.0f)));
		}
		else {
			_PartsSkillSmallDescription = null;
		}
	}

	//マスター情報あり前提
	public void SetTUserEquipSlot(TUserEquipSlot aTUserEquipSlot) {
		//マスター情報あり前提
		_Obj = aTUserEquipSlot;
		Substantiate(_Obj);
	}

	/// <summary>
	/// スキル装備の中でスキルを持っていないものを表示する用
	/// </summary> 
	public void SetTUserEquipSlotNoSkillSlot(TUserEquipSlot aTUserEquipSlot) {
		// Only records the slot for the popup; nothing is drawn here.
		_TUserEquipSlot = aTUserEquipSlot;
	}

	public void SetTUserSkill(TUserSkill aTUserSkill) {
		_Obj = aTUserSkill;
		Substantiate(_Obj);
	}

	/// <summary>
	/// 所持情報なしでレベルなしのスキル設定（強化素材用）
	/// </summary>
	public void SetTUserSkillSetNoNum(TUserSkill aTUserSkill) {
		_Obj = aTUserSkill;
		Substantiate(_Obj);

		// Done after Substantiate, so this setting is the last one applied to the bottom sprite.
		_UISpriteDic["spr_bottom"].gameObject.SetActive(false);
	}

	public void SetMSkill(MSkill aMSkill) {
		_Obj = aMSkill;
		Substantiate(_Obj);
	}

	public void SetNoSkill() {
		// Empty-slot look: the empty-skill frame, with the level, texture, rank and badge sprites
		// hidden.
		_SwitcherRootDic["swt_frame"].Activate( "spr_air_skill" );

		_UISpriteDic["spr_bottom"].gameObject.SetActive(false);
		_UISpriteDic["spr_new"].gameObject.SetActive(false);
		_UISpriteDic["spr_icon_equipped"].gameObject.SetActive(false);
		_UITextureDic["tex_skill_icon"].gameObject.SetActive(false);
		_UILabelDic["lbl_lv"].gameObject.SetActive(false);

		_SwitcherRootDic["swt_rank"].gameObject.SetActive(false);
	}

	public override void Substantiate(object aObj) {
		_Obj = aObj;
    
		//スキルアイコンデータ
		if (aObj is SkillIconData) {
			SkillIconData skillIconData = (SkillIconData)aObj;

			// Linking first lets SkillIconData.Update redraw this icon later.
			skillIconData._PartsSkillIcon = this;
      
			skillIconData._OnChangeCnt = () => {
				LabelScaleStart();
			};

			if (skillIconData._OnSubstantiate != null) {
				skillIconData._OnSubstantiate();
			}

			// Selected items get their marker placed on this icon whenever it is drawn.
			if (skillIconData._SelectedAsSkillCompositionBase || skillIconData._SelectedAsSkillCompositionMaterial) {
				skillIconData._PartsSelectIcon.SetSelect(skillIconData._PartsSkillIcon);
			}
      		
			// Owned-skill path: draws from the copy, then rewrites the copy's count so one unit is
			// held back when this skill is the composition base. Example: original num 5 as base
			// gives copy num 4, shown as "x 4". With selectCnt 2 it shows a coloured "2" followed
			// by white "/ 4". The early return skips the shared drawing below.
			if (skillIconData._TUserSkillCopy != null) {	
				_TUserSkill = skillIconData._TUserSkillCopy;
				_MSkill = _TUserSkill.Skill;
			
				Init();
				SetTUserSkillInternal();
			
				if (skillIconData._SelectedAsSkillCompositionBase) {
					_TUserSkill.num = skillIconData._TUserSkillOriginal.num - 1;
					skillIconData._PartsSelectIcon.SetSelect(skillIconData._PartsSkillIcon);
				}
				else {
					_TUserSkill.num = skillIconData._TUserSkillOriginal.num;
				}

				if (skillIconData.selectCnt == 0) { 
					SetLabel("x " + skillIconData._TUserSkillCopy.num);
				}
				else { 
					SetLabel("[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorChange.ToHex() + "]" + skillIconData.selectCnt + " [ffffff]/ " + skillIconData._TUserSkillCopy.num);
				}
				return;
			}
			else if (skillIconData._TUserEquipSlot != null) {
				// Slot path only records the slot and skill. Drawing happens in the shared code
				// below.
				_TUserEquipSlot = skillIconData._TUserEquipSlot;
				_MSkill = _TUserEquipSlot.Skill;
			}
		}

		//スキル持有データ
		if (aObj is TUserSkill) {
			_TUserSkill = (TUserSkill)aObj;
			_MSkill = _TUserSkill.Skill;
		}

		//スキル装備データ
		if (aObj is TUserEquipSlot) {
			_TUserEquipSlot = (TUserEquipSlot)aObj;
			_MSkill = _TUserEquipSlot.Skill;
		}

		//スキルマスターデータ
		if (aObj is MSkill) {
			_MSkill = (MSkill)aObj;
		}

		// Shared drawing: resets sprites, then uses the first non-null field in the order owned
		// skill, slot, master skill.
		Init();

		if (_TUserSkill != null) {
			SetTUserSkillInternal();
		}
		else if (_TUserEquipSlot != null) {
			SetTUserEquipSlotInternal(_TUserEquipSlot);
		}
		else if (_MSkill != null) {
			// Master skills above level 1 pass that level, so the effect and label match it. Level
			// 1 shows the effect's own level instead.
			if (_MSkill.lv > 1) {
				//スキル進化用
				SetMSkillInternal(_MSkill.lv);
			}
			else {
				SetMSkillInternal();
			}
		}
	}
  
	void Init() {
		_UISpriteDic["spr_bottom"].gameObject.SetActive(false);
		_UISpriteDic["spr_new"].gameObject.SetActive(false);

		_UISpriteDic["spr_icon_equipped"].gameObject.SetActive(false);

		_UITextureDic["tex_skill_icon"].gameObject.SetActive(true);
		_UILabelDic["lbl_lv"].gameObject.SetActive(true);
	}

	/// <summary>
	/// Draws at the slot's level. The LV label is rewritten because SetMSkillInternal shows the
	/// effect's level when passed 1. The equipped badge shows only when the slot's equipment has a
	/// nonzero position_id and is not a dress equip.
	/// </summary>
	void SetTUserEquipSlotInternal(TUserEquipSlot tUserEquipSlot) {
		_UISpriteDic["spr_bottom"].gameObject.SetActive(false);

		SetMSkillInternal(_TUserEquipSlot.lv);

		_UILabelDic["lbl_lv"].text = "LV " + _TUserEquipSlot.lv;
    
		TUserEquip tUserEquip = tUserEquipSlot.GetTUserEquip();
		if (tUserEquip != null && tUserEquip.position_id != 0) {
			_UISpriteDic["spr_icon_equipped"].gameObject.SetActive(!tUserEquip.IsDressEquip());
		}
		else {
			_UISpriteDic["spr_icon_equipped"].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The level comes from the owned skill; the "x num" label may be replaced by the caller
	/// afterwards.
	/// </summary>
	void SetTUserSkillInternal() {
		SetMSkillInternal(_TUserSkill.lv);
		_UILabelDic["lbl_lv"].text = "LV " + _TUserSkill.lv;
    
		SetLabel("x " + _TUserSkill.num );
	}

	public void SetLevel( int aLv ) {
		_UILabelDic["lbl_lv"].text = "LV " + aLv ;
	}

	void SetMSkillInternal(int skillLv = 1) {
		// If no main effect exists for skillLv, the method logs and returns, leaving frame, rank
		// and texture as they were.
		_MSkillEffect = _MSkill.GetMainSkillEffect(skillLv);
	
		if ( _MSkillEffect == null) {
			Debug.LogError( "_MSkillEffectがNULL skillId " + _MSkill.id + " のskillLv " + skillLv + " は無い" );
			return;
		}

		if ( skillLv == 1 )	//進化中だとMSkillのlvを表示、進化後だと_MSkillEffect.lvがLv値になるので
			_UILabelDic["lbl_lv"].text = "LV " + _MSkillEffect.lv;
		else				//進化前のを表示したいとき
			_UILabelDic["lbl_lv"].text = "LV " + skillLv;

		// active_flag 1 gives the active frame plus a weapon-type sprite. Any other value gives
		// the passive frame and leaves the weapon type untouched.
		if (_MSkill.active_flag == 1) {
			_SwitcherRootDic["swt_frame"].Activate( "spr_active_skill");

			switch( _MSkill.equip_type_id ) {
				case (int)EquipType.COMMON		: _SwitcherRootDic["swt_weapon_type"].Activate( "spr_common" 	); break;
				case (int)EquipType.SWORD		: _SwitcherRootDic["swt_weapon_type"].Activate( "spr_sword" 	); break;
				case (int)EquipType.LANCE		: _SwitcherRootDic["swt_weapon_type"].Activate( "spr_lance" 	); break;
				case (int)EquipType.KNUCKLE	: 	_SwitcherRootDic["swt_weapon_type"].Activate( "spr_knuckle" 	); break;
				case (int)EquipType.HAMMER		: _SwitcherRootDic["swt_weapon_type"].Activate( "spr_hammer" 	); break;
				case (int)EquipType.WAND		: _SwitcherRootDic["swt_weapon_type"].Activate( "spr_wand" 		); break;
				default							: break;
			}

		} else {
			_SwitcherRootDic["swt_frame"].Activate( "spr_passive_skill");
		}

		// Rarity 0 hides the rank; 1 to 5 map to D up to S; other values leave it unchanged.
		switch( _MSkill.rarity ) {
			case 0		: _SwitcherRootDic["swt_rank"].gameObject.SetActive( false ); 	break;
			case 1		: _SwitcherRootDic["swt_rank"].Activate( "spr_D" ); 			break;
			case 2		: _SwitcherRootDic["swt_rank"].Activate( "spr_C" ); 			break;
			case 3		: _SwitcherRootDic["swt_rank"].Activate( "spr_B" ); 			break;
			case 4		: _SwitcherRootDic["swt_rank"].Activate( "spr_A" ); 			break;
			case 5		: _SwitcherRootDic["swt_rank"].Activate( "spr_S" ); 			break;
			default		: break;
    	}

		Texture iconTex = _MSkill.LoadIconImage128();
		// Assigned even when loading returns null, unlike the material icon, which keeps its old
		// texture in that case.
		_UITextureDic["tex_skill_icon"].mainTexture = iconTex;
	}

  protected override void OnUpdateFirstRun() {
    base.OnUpdateFirstRun();    
  }

	public void RemoveIconCollider() {
		// Disables the first BoxCollider found on this object or its children.
		GetComponentInChildren<BoxCollider>().enabled = false;
	}
}
