/*
 * Shows one commodity (equipment, material, item, skill chip or another kind of reward) as an
 * icon. It switches the "swt_icon" switcher to a matching state and hands the data to the sub-icon
 * component for that kind. Each setter records the kind in _IconMode and defers the sub-icon setup
 * through GameCoreRoot's WaitThenCallbackRoutine, fetching the sub-icon with GetParts when its
 * field is unset. Label, popup, collision and substantiate calls are routed by _IconMode to the
 * sub-icon it names. SetDropObject turns a battle drop into an icon and sets the drop box state.
 * CheckGameLibTicketEffect must run before ProcGameLibTicketEffect, which rescales a medal count.
 */
#define _DEBUGLOGFATAL

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Passes itself as the type argument of parts_icon and overrides Substantiate, GetPopup,
/// SetButtonCollisionActivate, SetShowLabel and SetLabel, so each of them reaches the sub-icon
/// picked by _IconMode.
/// </summary>
public class parts_all_icon : parts_icon<parts_all_icon>
{
	/// <summary>
	/// Sub-icon references. Each may be assigned in the Inspector, and when one is still unset the
	/// matching setter fills it from GetParts inside its deferred callback.
	/// </summary>
	public parts_material_icon _PartsMaterialIcon;
	public parts_skill_icon _PartsSkillIcon;
	public parts_equip_icon _PartsEquipIcon;
	public parts_item_icon _PartsItemIcon;
	public parts_etc_icon _PartsEtcIcon;

	/// <summary>
	/// Type and id of the commodity last shown. SetCommodity sets it, and so does every branch of
	/// SetDropObject except the unmatched one. CheckGameLibTicketEffect matches ticket drops
	/// against it and treats null as no match.
	/// </summary>
	CommodityData commodityData;

	/// <summary>
	/// Kinds of sub-icon. Each setter stores one of these and activates the "swt_icon" state with
	/// the same name; a TUserEquipSlot uses skill.
	/// </summary>
	public enum IconMode
	{
		etc,
		skill,
		equip,
		material,
		item
	}
	
	parts_battleresult_equip_description _Description;
	
	public bool _ShowLabel;
	public int _EquipExp;
	/// <summary>
	/// Copy of the label last given to SetMEquip when that label was not empty; no other code here
	/// writes it.
	/// </summary>
	public string _NumLabel;
	//ゲーム実況チケットで増えた分かどうかを判定するためのフラグ
	public bool gamelibTicketEffectFlg = false;
	
	/// <summary>
	/// Each setter sets this synchronously, before its deferred work runs. A forwarding call made
	/// right after a setter therefore already targets the new sub-icon and is paired with a check
	/// that its reference is set.
	/// </summary>
	public IconMode _IconMode;
	
	/// <summary>
	/// Runs SetDic when the component wakes. The setters below read _SwitcherRootDic["swt_icon"],
	/// so they depend on whatever SetDic prepares.
	/// </summary>
	protected override void AwakeRun()
	{
		SetDic();
	}
	
	/// <summary>
	/// Records the commodity, then picks a setter by looking the raw type up with
	/// DatabaseHelper.GetCommodityType and casting that row's id to CommodityType. Only the
	/// equipment path uses longClick, and exp is not read. A type not listed, such as multibattlep,
	/// leaves the display untouched but still replaces commodityData.
	/// </summary>
	public void SetCommodity(int aCommodityType, int aCommodityId, string aLabel = "", int exp = 0, bool longClick = false)
	{
		commodityData = new CommodityData(aCommodityType, aCommodityId);
		
		CommodityType commodityType;
		MCommodityType mCommodityType = DatabaseHelper.GetCommodityType(aCommodityType);
		commodityType = (CommodityType)mCommodityType.id;
		
		switch (commodityType)
		{
		// These kinds share the etc icon, which is given the raw type and id rather than a master
		// record.
		case CommodityType.exp:		// 経験値
		case CommodityType.gold:	// ゴールド
		case CommodityType.dia:		// ダイヤ
		case CommodityType.gachap:	// ガチャポイント(スタミナ)
		case CommodityType.eventp:	// イベントポイント(勲章)
		case CommodityType.m_title:
		case CommodityType.m_gacha_ticket:
		{
			SetEtcIcon(aCommodityType, aCommodityId, aLabel);
	    } break;
		
		case CommodityType.m_material:	// 素材
		{
			MMaterial mData = DatabaseHelper.GetMaterialById(aCommodityId);
			SetMMaterial(mData, aLabel);
	    } return;
		
		case CommodityType.m_skill:	// スキルチップ
		{
			// Skill and equipment masters are looked up with the id as a string; materials and
			// items are looked up with the int.
			MSkill mData = DatabaseHelper.GetMSkillById(aCommodityId.ToString());
            SetMSkill(mData, aLabel);
	    } return;
		
		case CommodityType.m_equip:	// 装備品
		{
			MEquip mData = DatabaseHelper.GetMEquipById(aCommodityId.ToString());
            SetMEquip(mData, aLabel, longClick);
	    } return;
		
		// Items, full stamina recovery and medals all use the item icon, with the MItem looked up
		// by id.
		case CommodityType.m_item:			// アイテム
		case CommodityType.m_staminafull:	// スタミナ全快
		case CommodityType.m_medal:			// メダル
		{
			MItem mData = DatabaseHelper.GetMItem(aCommodityId);
			SetMItem(mData, aLabel);
	    } return;
		}
	}
	
	
	/// <summary>
	/// Forwards aObj to the sub-icon chosen by _IconMode. The forward is passed to
	/// WaitThenCallbackRoutine as the callback, with a non-null test on that sub-icon field as the
	/// condition, so it can be issued before a setter's deferred GetParts has filled the field.
	/// </summary>
	public override void Substantiate(object aObj)
	{
		switch (_IconMode)
		{
		case IconMode.etc:	// 道具素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEtcIcon != null;
				}, () =>
				{
					_PartsEtcIcon.Substantiate(aObj);
				});
		} break;
		
		case IconMode.skill:
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsSkillIcon != null;
				}, () =>
				{
					_PartsSkillIcon.Substantiate(aObj);
				});
	    } break;
		
		case IconMode.equip:	// 装備品
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEquipIcon != null;
				}, () =>
				{
					_PartsEquipIcon.Substantiate(aObj);
				});
	    } break;
		
		case IconMode.material:	// 素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsMaterialIcon != null;
				}, () =>
				{
					_PartsMaterialIcon.Substantiate(aObj);
				});
	    } break;
		
		case IconMode.item:	// アイテム
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsItemIcon != null;
				}, () =>
				{
					_PartsItemIcon.Substantiate(aObj);
				});
	    } break;
		}
	}	
	
	/// <summary>
	/// Routes the popup request the same way as Substantiate. The value the sub-icon's GetPopup
	/// returns is discarded inside the callback, and this method returns null whatever the mode.
	/// </summary>
	public override parts_popup GetPopup()
	{
		switch (_IconMode)
		{
		case IconMode.etc:	// 道具素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEtcIcon != null;
				}, () =>
				{
					_PartsEtcIcon.GetPopup();
				});
		} break;
		
		case IconMode.skill:
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsSkillIcon != null;
				}, () =>
				{
					_PartsSkillIcon.GetPopup();
				});
	    } break;
		
		case IconMode.equip:	// 装備品
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEquipIcon != null;
				}, () =>
				{
					_PartsEquipIcon.GetPopup();
				});
	    } break;
		
		case IconMode.material:	// 素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsMaterialIcon != null;
				}, () =>
				{
					_PartsMaterialIcon.GetPopup();
				});
	    } break;
		
		case IconMode.item:	// アイテム
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsItemIcon != null;
				}, () =>
				{
					_PartsItemIcon.GetPopup();
				});
	    } break;
		}
		
		return null;
	}
	

	/// <summary>
	/// Enables or disables button collision on the active sub-icon only; the other sub-icons keep
	/// their current state.
	/// </summary>
	public override void SetButtonCollisionActivate(bool aActive)
	{
		switch (_IconMode)
		{
		case IconMode.etc:	// 道具素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEtcIcon != null;
				}, () =>
				{
					_PartsEtcIcon.SetButtonCollisionActivate(aActive);
				});
		} break;
		
		case IconMode.skill:
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsSkillIcon != null;
				}, () =>
				{
					_PartsSkillIcon.SetButtonCollisionActivate(aActive);
				});
	    } break;
		
		case IconMode.equip:	// 装備品
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEquipIcon != null;
				}, () =>
				{
					_PartsEquipIcon.SetButtonCollisionActivate(aActive);
				});
	    } break;
		
		case IconMode.material:	// 素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsMaterialIcon != null;
				}, () =>
				{
					_PartsMaterialIcon.SetButtonCollisionActivate(aActive);
				});
	    } break;
		
		case IconMode.item:	// アイテム
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsItemIcon != null;
				}, () =>
				{
					_PartsItemIcon.SetButtonCollisionActivate(aActive);
				});
	    } break;
		}
	}
	
	/// <summary>
	/// Passes the show-label flag to the active sub-icon; the _ShowLabel field is not updated here.
	/// </summary>
	public override void SetShowLabel(bool aShow)
	{
		switch (_IconMode)
		{
		case IconMode.etc:	// 道具素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEtcIcon != null;
				}, () =>
				{
					_PartsEtcIcon.SetShowLabel(aShow);
				});
		} break;
		
		case IconMode.skill:
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsSkillIcon != null;
				}, () =>
				{
					_PartsSkillIcon.SetShowLabel(aShow);
				});
	    } break;
		
		case IconMode.equip:	// 装備品
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEquipIcon != null;
				}, () =>
				{
					_PartsEquipIcon.SetShowLabel(aShow);
				});
	    } break;
		
		case IconMode.material:	// 素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsMaterialIcon != null;
				}, () =>
				{
					_PartsMaterialIcon.SetShowLabel(aShow);
				});
	    } break;
		
		case IconMode.item:	// アイテム
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsItemIcon != null;
				}, () =>
				{
					_PartsItemIcon.SetShowLabel(aShow);
				});
	    } break;
		}
	}
	
	/// <summary>
	/// Goes straight to UpdateLabel, which still waits for the sub-icon reference; SetWaitLabel
	/// adds one more deferral.
	/// </summary>
	public override void SetLabel(string aLabel)
	{
		UpdateLabel(aLabel);
	}
	
	/// <summary>
	/// Wraps UpdateLabel in a callback handed to WaitThenCallbackRoutine without a condition.
	/// _IconMode is therefore read when that callback runs, not when this method is called.
	/// </summary>
	public void SetWaitLabel(string aLabel)
	{
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(() =>
			{
				UpdateLabel(aLabel);
			});
	}
	
	/// <summary>
	/// Shared by SetLabel and SetWaitLabel; sends the text to the sub-icon named by _IconMode. An
	/// empty or null label is passed on as is, unlike the setters, which skip empty labels.
	/// </summary>
	void UpdateLabel(string aLabel)
	{
		switch (_IconMode)
		{
		case IconMode.etc:	// 道具素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEtcIcon != null;
				}, () =>
				{
					_PartsEtcIcon.SetLabel(aLabel);
				});
		} break;
		
		case IconMode.skill:
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsSkillIcon != null;
				}, () =>
				{
					_PartsSkillIcon.SetLabel( aLabel );
				});
	    } break;
		
		case IconMode.equip:	// 装備品
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsEquipIcon != null;
				}, () =>
				{
					_PartsEquipIcon.SetLabel( aLabel );
				});
	    } break;
		
		case IconMode.material:	// 素材
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsMaterialIcon != null;
				}, () =>
				{
					_PartsMaterialIcon.SetLabel( aLabel );
				});
	    } break;
		
		case IconMode.item:	// アイテム
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance
				.WaitThenCallbackRoutine(() =>
				{
					return _PartsItemIcon != null;
				}, () =>
				{
					_PartsItemIcon.SetLabel( aLabel );
				});
	    } break;
		}
	}
	
	/// <summary>
	/// Switches to the etc state. In the deferred callback it fetches parts_etc_icon if needed and
	/// gives it the raw type and id. The label is applied only when non-empty, after the icon data.
	/// </summary>
	public void SetEtcIcon(int aCommodityType, int aCommodityId, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("etc");
		
		_IconMode = IconMode.etc;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(1, () =>
			{
				// Comparing a UnityEngine.Object with false uses its implicit bool conversion,
				// which is false for both null and destroyed objects, so either case triggers
				// GetParts.
				if (_PartsEtcIcon == false)
				{
					_PartsEtcIcon = this.GetParts<parts_etc_icon>("parts_etc_icon");
				}
				
				_PartsEtcIcon.SetEtcIcon(aCommodityType, aCommodityId);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsEtcIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// Shows user-owned equipment in the equip sub-icon. SetDropObject uses it for equipment drops,
	/// passing the dummy TUserEquip it builds.
	/// </summary>
	public void SetTUserEquip(TUserEquip aTUserEquip, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("equip");
		
		_IconMode = IconMode.equip;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(1, () =>
			{
				if (_PartsEquipIcon == false)
				{
					_PartsEquipIcon = this.GetParts<parts_equip_icon>("parts_equip_icon");
				}
				
				_PartsEquipIcon.SetTUserEquip(aTUserEquip, false);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsEquipIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// Shows equipment from master data. With longClick, the callback builds a TUserEquip from
	/// GetDummyTUserEquip(0). When that is not null, a long press on the sub-icon opens the
	/// equipment detail dialog for it.
	/// </summary>
	public void SetMEquip(MEquip aMEquip, string aLabel = "", bool longClick = false)
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("equip");
		
		_IconMode = IconMode.equip;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(1, () =>
			{
				if (_PartsEquipIcon == false)
				{
					_PartsEquipIcon = this.GetParts<parts_equip_icon>("parts_equip_icon");
				}
				
				_PartsEquipIcon.SetMEquip(aMEquip, false);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					// Only this setter keeps the label in _NumLabel.
					_NumLabel = aLabel;
					_PartsEquipIcon.SetLabel(aLabel);
				}

				if(longClick)
				{
					TUserEquip equip = new TUserEquip();
					equip = aMEquip.GetDummyTUserEquip(0);
					if(equip != null)
					{
						_PartsEquipIcon.SetOnLongClick(()=>
						{
							DialogManager.OpenEquipDetail(equip,false,null);
						});
					}
				}
			});
	}
	
	/// <summary>
	/// Material icon from master data. A count label comes from aLabel or from a later SetLabel, as
	/// SetDropObject does.
	/// </summary>
	public void SetMMaterial(MMaterial aMMaterial, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("material");
		
		_IconMode = IconMode.material;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(0, () =>
			{
				if (_PartsMaterialIcon == false)
				{
					_PartsMaterialIcon = this.GetParts<parts_material_icon>("parts_material_icon");
				}
				
				_PartsMaterialIcon.SetMMaterial(aMMaterial);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsMaterialIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// Like SetMMaterial, but passes an explicit count to the sub-icon's SetMMaterialNum.
	/// </summary>
	public void SetMMaterialNum(MMaterial aMMaterial, int aMaterialNum, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("material");
		
		_IconMode = IconMode.material;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(1, () =>
			{
				if (_PartsMaterialIcon == false)
				{
					_PartsMaterialIcon = this.GetParts<parts_material_icon>("parts_material_icon");
				}
				
				_PartsMaterialIcon.SetMMaterialNum(aMMaterial, aMaterialNum);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsMaterialIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// Shows a material the user owns through the sub-icon's SetTUserMaterial.
	/// </summary>
	public void SetTMaterial(TUserMaterial tUserMaterial, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("material");
		
		_IconMode = IconMode.material;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(0, () =>
			{
				if (_PartsMaterialIcon == false)
				{
					_PartsMaterialIcon = this.GetParts<parts_material_icon>("parts_material_icon");
				}
				
				_PartsMaterialIcon.SetTUserMaterial(tUserMaterial);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsMaterialIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// Item from master data. SetCommodity uses it for items, full stamina recovery and medals, and
	/// SetDropObject uses it for item drops.
	/// </summary>
	public void SetMItem(MItem aMItem, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("item");
		
		_IconMode = IconMode.item;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(2, () =>
			{
				if (_PartsItemIcon == false)
				{
					_PartsItemIcon = this.GetParts<parts_item_icon>("parts_item_icon");
				}
				
				_PartsItemIcon.SetMItem(aMItem);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsItemIcon.SetLabel(aLabel);
				}
			});
			
	}
	
	/// <summary>
	/// Item with an explicit count, handed to the sub-icon's SetMItemNum.
	/// </summary>
	public void SetMItemNum(MItem aMItem, int aItemNum, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("item");
		
		_IconMode = IconMode.item;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(1, () =>
			{
				if (_PartsItemIcon == false)
				{
					_PartsItemIcon = this.GetParts<parts_item_icon>("parts_item_icon");
				}
				
				_PartsItemIcon.SetMItemNum(aMItem, aItemNum);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsItemIcon.SetLabel(aLabel);
				}
			});
			
	}
	
	/// <summary>
	/// Item the user owns, shown through the sub-icon's SetTUserItem.
	/// </summary>
	public void SetTItem(TUserItem tUserItem, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
		_SwitcherRootDic["swt_icon"].Activate("item");
		
		_IconMode = IconMode.item;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(1, () =>
			{
				if (_PartsItemIcon == false)
				{
					_PartsItemIcon = this.GetParts<parts_item_icon>("parts_item_icon");
				}
				
				_PartsItemIcon.SetTUserItem(tUserItem);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsItemIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// Skill chip from master data; this is the path SetCommodity takes for skills.
	/// </summary>
	public void SetMSkill(MSkill aMSkill, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("skill");
		
		_IconMode = IconMode.skill;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(0, () =>
			{
				if (_PartsSkillIcon == false)
				{
					_PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
				}
				
				_PartsSkillIcon.SetMSkill(aMSkill);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsSkillIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// User-owned skill. SetDropObject passes the dummy TUserSkill it builds from an MSkill drop.
	/// </summary>
	public void SetTUserSkill(TUserSkill aTUserSkill, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("skill");
		
		_IconMode = IconMode.skill;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(1, () =>
			{
				if (_PartsSkillIcon == false)
				{
					_PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
				}
				
				_PartsSkillIcon.SetTUserSkill(aTUserSkill);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsSkillIcon.SetLabel(aLabel);
				}
			});
	}

	/// <summary>
	/// An equip slot is drawn by the skill sub-icon, so this selects the skill state and mode
	/// rather than equip.
	/// </summary>
	public void SetTUserEquipSlot(TUserEquipSlot aTUserEquipSlot, string aLabel = "")
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
        _SwitcherRootDic["swt_icon"].Activate("skill");
		
		_IconMode = IconMode.skill;
		
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance
			.WaitThenCallbackRoutine(0, () =>
			{
				if (_PartsSkillIcon == false)
				{
					_PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
				}
				
				_PartsSkillIcon.SetTUserEquipSlot(aTUserEquipSlot);
				
				if (string.IsNullOrEmpty(aLabel) == false)
				{
					_PartsSkillIcon.SetLabel(aLabel);
				}
			});
	}
	
	/// <summary>
	/// Dispatches on the runtime type of dropObject. Each branch sets commodityData and shows
	/// either the drop itself or, when stData.changedFlag is set, the object it changed into, by
	/// calling itself with changedFlag true. It then shrinks the icon to zero scale and disables
	/// its BoxCollider. The nested call stops there, so only the outer call sets the drop box:
	/// first a change state from the two rarities, then a rare or normal box from the original
	/// drop's rarity.
	/// </summary>
	public void SetDropObject(object dropObject, IList<int> newEquipIdList, Parts_swt_DropBoxResult dropBox, bool changedFlag = false)
	{	
		if (dropObject is MEquip)
		{
			MEquip mEquip = (MEquip)dropObject;
			
			// Dummy user equipment carrying the master's exp; it is used both for the new-flag
			// check and for the display.
			TUserEquip equip = mEquip.GetDummyTUserEquip(mEquip.exp);
			
			commodityData = new CommodityData(mEquip.stData.commodity_type,mEquip.id);

			TUserEquipRecord[] check = UserDataManager.instance._UserDataAdd.t_user_equip_record;
			
			int checkEquip = 0;
			// In battle scenes an equipment id is flagged new at most once per result.
			// PanelResult01.checkList remembers ids already handled. An unhandled id is flagged
			// only if it appears in the equipment records of UserDataManager's _UserDataAdd.
			if(SceneManager._isBattleScene)
			{
				foreach(int i in PanelResult01.checkList)
				{
					if(i == equip.equip_id)
					{
						checkEquip = i;
					}
				}

				if(checkEquip == 0)
				{
					foreach(TUserEquipRecord ck in check)
					{
						if(equip.equip_id == ck.equip_id)
						{
							// Adding the id to checkList stops later icons of the same equipment
							// from being flagged and added to newEquipIdList again. The break ends
							// the scan at the first matching record.
							newEquipIdList.Add(equip.equip_id);
							equip._NewFlag = true;
							PanelResult01.checkList.Add( equip.equip_id );
							break;
						}
					}
				}
			}
			
			if(mEquip.stData.changedFlag == false)
			{					
				SetTUserEquip(equip);
			}
			else
			{
				// The changed object is shown instead, and its branch overwrites commodityData and
				// _IconMode. CheckGameLibTicketEffect therefore matches against what is shown, and
				// the true flag makes the nested call return before touching dropBox.
				SetDropObject(mEquip.stData.changedStDataObject, newEquipIdList, dropBox, true);
			}
			
			// Every branch leaves the icon at zero x and y scale with its collider off; nothing
			// here restores them.
			gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
			gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
			
			// A nested call for a changed drop ends here, leaving the drop box to the outer call.
			if (changedFlag){ return; }
			
			if (mEquip.stData.changedFlag)
			{
				// Example: a rare 1 equipment that changed into something of rarity 3 sets NR, and
				// rare 2 into rarity 2 sets RR. Any other pair, such as a changed rarity below 2,
				// logs an error.
				int changedItemRare = GetIconAndName.GetCommodityRare(mEquip.stData.changedStData.commodity_type, mEquip.stData.changedStData.commodity_id);
				
				if (mEquip.rare == 1 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.NR);
				}
				else if (mEquip.rare >= 2 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.RR);
				}
				else
				{
				    Debug.LogError("想定外の変化なのでここを通ったらバグ");
				}
			}
			
			// The box follows the original equipment's rarity, not the changed object's; rare 2 or
			// more gives the rare box.
			if (mEquip.rare >= 2)
			{
			    dropBox.SetRareDropBox();
			}
			else
			{
			    dropBox.SetNormalDropBox();
			}
		}
		else if (dropObject is MMaterial)
		{
			MMaterial mMaterial = (MMaterial)dropObject;
			
			commodityData = new CommodityData(mMaterial.stData.commodity_type,mMaterial.id);
			
			if (mMaterial.stData.changedFlag == false)
			{	
				SetMMaterial(mMaterial);
				
				SetLabel("x" + mMaterial.num);
			}
			else
			{
				SetDropObject(mMaterial.stData.changedStDataObject, newEquipIdList, dropBox, true);
				
				// Runs after the nested call, so the count from changedStData replaces any label
				// the nested branch set.
				SetLabel("x" + mMaterial.stData.changedStData.commodity_num);
			}
			
			gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
			gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
			
			if (changedFlag){ return; }
			
			if (mMaterial.stData.changedFlag)
			{
				int changedItemRare = GetIconAndName.GetCommodityRare(mMaterial.stData.changedStData.commodity_type, mMaterial.stData.changedStData.commodity_id);
				
				// Same rule as for equipment, except that a pair matching neither case is ignored
				// without a log.
				if (mMaterial.rare == 1 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.NR);
				}
				else if (mMaterial.rare >= 2 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.RR);
				}
				else
				{
				}
			}
			
			if (mMaterial.rare >= 2)
			{
			    dropBox.SetRareDropBox();
			}
			else
			{
			    dropBox.SetNormalDropBox();
			}
		}
		else if (dropObject is MItem)
		{
			MItem mItem = (MItem)dropObject;
			
			commodityData = new CommodityData(mItem.stData.commodity_type,mItem.id);
			
			if (mItem.stData.changedFlag == false)
			{	
				SetMItem(mItem);
				
				SetLabel("x" + mItem.num);
			}
			else
			{
				SetDropObject(mItem.stData.changedStDataObject, newEquipIdList, dropBox, true);
				
				SetLabel("x" + mItem.stData.changedStData.commodity_num);
			}
			
			gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
			gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
			
			if (changedFlag){ return; }
			
			if (mItem.stData.changedFlag)
			{
				int changedItemRare = GetIconAndName.GetCommodityRare(mItem.stData.changedStData.commodity_type, mItem.stData.changedStData.commodity_id);
				
				// Items compare rarity rather than rare; otherwise the rule is the same as for
				// materials.
				if (mItem.rarity == 1 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.NR);
				}
				else if (mItem.rarity >= 2 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.RR);
				}
				else
				{
				}
			}
			
			if (mItem.rarity >= 2)
			{
			    dropBox.SetRareDropBox();
			}
			else
			{
			    dropBox.SetNormalDropBox();
			}
		}
		else if (dropObject is MSkill)
		{
			MSkill mSkill = (MSkill)dropObject;
			
			// The skill sub-icon is given this dummy TUserSkill built from the master.
			TUserSkill skill = mSkill.GetDummyTUserSkill();

			commodityData = new CommodityData(mSkill.stData.commodity_type,mSkill.id);
			
			if (mSkill.stData.changedFlag == false)
			{	
				SetTUserSkill(skill);
			}
			else
			{
				SetDropObject(mSkill.stData.changedStDataObject, newEquipIdList, dropBox, true);
			}
			
			gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
			gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
			
			if (changedFlag){ return; }
			
			if (mSkill.stData.changedFlag)
			{
				int changedItemRare = GetIconAndName.GetCommodityRare(mSkill.stData.changedStData.commodity_type, mSkill.stData.changedStData.commodity_id);
				
				if (mSkill.rarity == 1 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.NR);
				}
				else if (mSkill.rarity >= 2 && changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.RR);
				}
				else
				{
				}
			}
			
			// The box uses the original skill's rarity.
			if (((MSkill)dropObject).rarity >= 2)
			{
			    dropBox.SetRareDropBox();
			}
			else
			{
			    dropBox.SetNormalDropBox();
			}
		}
		else if (dropObject is MEtcIcon)
		{
			MEtcIcon mEtcIcon = (MEtcIcon)dropObject;
			
			// Etc drops use the commodity id from stData, not a master id, and pass the count into
			// SetEtcIcon as its label.
			commodityData = new CommodityData(mEtcIcon.stData.commodity_type,mEtcIcon.stData.commodity_id);
			
			if (mEtcIcon.stData.changedFlag == false)
			{	
				SetEtcIcon(mEtcIcon.stData.commodity_type, mEtcIcon.stData.commodity_id, "x" + mEtcIcon.stData.commodity_num);
			}
			else
			{
				SetDropObject(mEtcIcon.stData.changedStDataObject, newEquipIdList, dropBox, true);
			}

			gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
			gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
			
			if (changedFlag){ return; }
			
			if (mEtcIcon.stData.changedFlag)
			{
				int changedItemRare = GetIconAndName.GetCommodityRare(mEtcIcon.stData.changedStData.commodity_type, mEtcIcon.stData.changedStData.commodity_id);
				
				// Only the changed object's rarity matters for etc drops: 2 or more sets RR, and
				// there is no NR case.
				if (changedItemRare >= 2)
				{
				    dropBox.SetKakuhenState(KakuhenState.RR);
				}
				else
				{
				    
				}
			}
			// Etc drops always get the rare box, whatever their rarity.
			dropBox.SetRareDropBox();
			
		}
		else
		{
			// Any other type only logs an error; commodityData and the icon stay as they were.
			Debug.LogError(" SetDropObject 何も該当しない " + transform.name);
		}
	}
	/// <summary>
	/// Hides the switcher root only. _IconMode, commodityData and the sub-icon references are kept,
	/// so forwarding calls still go to the last sub-icon.
	/// </summary>
	public void Clear()
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Looks for a ticket drop boost whose type and id equal commodityData. On the first match it
	/// sets gamelibTicketEffectFlg and stores that entry's effect in commodityData._Commodity_num;
	/// otherwise it clears the flag. Missing effect data, a null drop array or no commodity yet all
	/// count as no match. Call it after the commodity is set and before ProcGameLibTicketEffect.
	/// </summary>
	public void CheckGameLibTicketEffect()
	{
		if( UserDataManager.instance._BattleEndActivatedTicketEffect == null ||
			UserDataManager.instance._BattleEndActivatedTicketEffect.drop == null ||
			commodityData == null)
		{
			gamelibTicketEffectFlg = false;
			return;
		}
		
		for (int i = 0; i < UserDataManager.instance._BattleEndActivatedTicketEffect.drop.Length; i++)
		{
			if(UserDataManager.instance._BattleEndActivatedTicketEffect.drop[i].commodity_type == commodityData._CommodityType &&
				UserDataManager.instance._BattleEndActivatedTicketEffect.drop[i].commodity_id == commodityData._CommodityId)
			{
				gamelibTicketEffectFlg = true;
				// _Commodity_num now holds the effect value, which ProcGameLibTicketEffect uses as
				// a per-hundred multiplier.
				commodityData._Commodity_num = UserDataManager.instance._BattleEndActivatedTicketEffect.drop[i].effect;
				return;
			}
		}
		gamelibTicketEffectFlg = false;
	}

	
	/// <summary>
	/// ゲーム実況チケット用。
	/// 表示される数量を調整します
	/// </summary>
	public void ProcGameLibTicketEffect(object dropObject)
	{
		
		
		// Does nothing unless CheckGameLibTicketEffect found a match.
		if(gamelibTicketEffectFlg == false)
		{
			return;
		}
		
		// The cast uses the raw stored type without the DatabaseHelper lookup that SetCommodity
		// performs. Only medals change the shown count; every other type leaves the label as it
		// is.
		switch ((CommodityType)commodityData._CommodityType)
		{
		  case CommodityType.exp:
		    
		    break;			// 経験値
		  case CommodityType.gold:
		    
		    break;	// ゴールド
		  case CommodityType.dia:
		    
		    break;		// ダイヤ
		  case CommodityType.gachap:
		    
		    break;	// ガチャポイント(スタミナ)
		  case CommodityType.eventp:
		    
		    break;	// イベントポイント(勲章)
		  case CommodityType.multibattlep:
		  	
		  	break;		// マルチバトルポイント
		    
		  case CommodityType.m_item:
		    
		    break;			// アイテム
		  case CommodityType.m_material:
		    
		    break;	// 素材
		  case CommodityType.m_skill:
		    
		    break;		// スキルチップ
		  case CommodityType.m_equip:
		    
		    break;		// 装備品
		  case CommodityType.m_title:
		    
		    break;		// タイトル
		  case CommodityType.m_gacha_ticket:
		    
		    break ;	// ガチャチケット
		  case CommodityType.m_staminafull:
		    
		    break; // スタミナ全快
		  case CommodityType.m_medal:
			MItem mItem = (MItem)dropObject;
			// A mismatch between dropObject and the stored commodity is logged with both ids and
			// both types, but the label is still rescaled.
			if(mItem.id == commodityData._CommodityId && mItem.type == commodityData._CommodityType)
			{
				//ブーストできる条件が合っていればここが通る
			}
			else
			{
				Debug.LogError("ブーストするものが間違っています。");
				Debug.LogError("アイテムのID : " + mItem.id);
				Debug.LogError("アイテムのタイプ : " + mItem.type);
				Debug.LogError("ドロップブーストアイテムのID : " + commodityData._CommodityId);
				Debug.LogError("ドロップブーストアイテムのタイプ : " + commodityData._CommodityType);
			}
			// Integer arithmetic: 3 medals with an effect of 150 give 3 * 150 / 100 = 4, shown as
			// x4. The multiplication runs before the division, so the remainder is dropped only
			// once.
			SetLabel("x" + mItem.num * commodityData._Commodity_num / 100);
		    break;	// メダル
		  default:
		    break;
		}
	}
	
}
