/*
 * Shows one equipment icon from any of three inputs: an EquipIconData wrapper, a user-owned
 * TUserEquip or a master MEquip. Substantiate picks the branch by the object's runtime type and
 * resets the overlays with Init. It then draws through a chain: SetEquipIconDataInternal calls
 * SetTUserEquipInternal, which calls SetMEquipInternal, so richer inputs add markers and labels on
 * top of the base texture. The equipped and dressed markers come from the equip's position id. The
 * two toggle methods open a description popup beside the icon and feed it whichever equip is set.
 */
using UnityEngine;
using System;

/// <summary>
/// Per-entry settings a list passes into Substantiate: the cost-over flag, which sort value becomes
/// the label, and whether a long tap opens details. Substantiate writes the drawing icon back into
/// _PartsEquipIcon.
/// </summary>
public class EquipIconData
{
	public TUserEquip _TUserEquip;
	public parts_equip_icon _PartsEquipIcon;
	public bool _CostOver;
	public bool _IsDress;
	public FilterSortAlgorithms.EquipSortMode _LabelMode;
	public bool _LongTapInfo;

	public EquipIconData(TUserEquip aTUserEquip)
	{
		_TUserEquip = aTUserEquip;
		_LongTapInfo = false;
	}
}

public class parts_equip_icon : parts_icon<parts_equip_icon>
{
	public TUserEquip _TUserEquip;
	public MEquip _MEquip;
	public EquipIconData _EquipIconData;
	public EquipPosition _EquipPosition;
	public parts_equip_small_description _PartsEquipSmallDescription;
	public parts_battleresult_equip_description _PartsBattleResultEquipSmallDescription;
	public UITextureWithMask _EquipIconUIMaskTexture;
	public bool _ChangeGender;

	/// <summary>
	/// Read back from the marker's active state, so it reflects the last Init, ChangeEquipLabel or
	/// SetShowEquipped call.
	/// </summary>
	public bool isEquipped
	{
		get
		{
			return _UISpriteDic["spr_icon_equipped"].gameObject.activeSelf;
		}
	}

	public bool isDressed
	{
		get
		{
			return _UISpriteDic["spr_icon_dressed"].gameObject.activeSelf;
		}
	}

	/// <summary>
	/// Clears only the data references; textures, markers and the label keep whatever was last
	/// drawn.
	/// </summary>
	public void Reset()
	{
		_TUserEquip = null;
		_MEquip = null;
		_EquipIconData = null;
	}

	public override parts_popup GetPopup() 
	{
		return _PartsEquipSmallDescription;
	}

	public void TogglePopUp(parts_equip_small_description aPartsEquipSmallDescription, bool friend = false, bool isMagnificationFixed = false)
	{
		if (DialogManager.isRanking) return;
		// TogglePopup returns true when the popup opens for this icon, placed at this icon's panel
		// depth plus five.
		if (aPartsEquipSmallDescription.TogglePopup(this, _UIWidgetMaxDepth.panel.depth + 5, isMagnificationFixed))
		{
			_PartsEquipSmallDescription = aPartsEquipSmallDescription;
			// A user equip takes priority; a master-only equip also passes its slot position and
			// the friend flag.
			if (_TUserEquip != null)
			{
				_PartsEquipSmallDescription.SetTUserEquip(_TUserEquip);
			}
			else if (_MEquip != null)
			{
				_PartsEquipSmallDescription.SetMEquip(_MEquip, _EquipPosition, friend);
			}
			// The corner is chosen from the icon's world position against the split point (0.6,
			// 0); see GetDir.
			_PartsEquipSmallDescription.SetPivot(GetDir(this.transform.position, new Vector2(0.6f, 0)));
		}
		else
		{
			aPartsEquipSmallDescription = null;
		}
	}

	public void TogglePopUpBattleResultEquip(parts_battleresult_equip_description aPartsBattleResultEquipSmallDescription)
	{
		var equip = this;
		equip.transform.localScale = UnityEngine.Vector3.one;
		if (aPartsBattleResultEquipSmallDescription.TogglePopup(equip, _UIWidgetMaxDepth.panel.depth + 5, false))
		{
			_PartsBattleResultEquipSmallDescription = aPartsBattleResultEquipSmallDescription;
			if (equip != null)
			{
				_PartsBattleResultEquipSmallDescription.SetDescription(equip._TUserEquip);
			}
			// This popup splits at x 0.4 instead of the 0.6 used by TogglePopUp.
			_PartsBattleResultEquipSmallDescription.SetPivot(GetDir(this.transform.position, new Vector2(0.4f, 0)));
		}
		else
		{
			aPartsBattleResultEquipSmallDescription = null;
		}
	}

	public void SetTUserEquip(System.Object aObjTUserEquip, bool aChangeGender = false)
	{
		_ChangeGender = aChangeGender;
		_Obj = aObjTUserEquip;
		// The TUserEquip and EquipIconData branches of Substantiate set _MEquip again from the
		// user equip, so this only drops a value left by an earlier SetMEquip.
		_MEquip = null;
		Substantiate(_Obj);
	}

	public void SetMEquip(System.Object aObjMEquip, bool aChangeGender = false)
	{
		_ChangeGender = aChangeGender;
		_Obj = aObjMEquip;
		// Needed because TogglePopUp prefers _TUserEquip; one left from an earlier call would be
		// described instead of this master equip.
		_TUserEquip = null;
		Substantiate(_Obj);
	}

	public override void Substantiate(System.Object aObj)
	{
		_Obj = aObj;
		
		// The three type checks are separate ifs, not else-ifs; an object of none of these types
		// only updates _Obj.
		if(aObj is EquipIconData)
		{
			_EquipIconData = (EquipIconData)aObj;
			// Prefers the record UserDataManager finds by id and falls back to the wrapper's own
			// copy when the lookup returns null.
			_TUserEquip = UserDataManager.GetTUserEquipByTransactionId(_EquipIconData._TUserEquip.id);
			if(_TUserEquip == null)
			{
				_TUserEquip = _EquipIconData._TUserEquip;
			}
			if(_EquipIconData._LongTapInfo == true)
			{
				SetOnLongClick(() => {
							DialogManager.OpenEquipDetail(
								_TUserEquip, 
								false,
								null);
						});

			}
			_MEquip = _TUserEquip.Equip;
			// Back-link so the data object can reach the icon currently drawing it.
			_EquipIconData._PartsEquipIcon = this;
			Init();
			SetEquipIconDataInternal();
		}
		if(aObj is TUserEquip)
		{
			_TUserEquip = (TUserEquip)aObj;
			_MEquip = _TUserEquip.Equip;
			Init();
			SetTUserEquipInternal();
		}
		if(aObj is MEquip)
		{
			_MEquip = (MEquip)aObj;
			Init();
			SetMEquipInternal();
		}
	}

	public void SetShowEquipped(bool aShow)
	{
		_UISpriteDic["spr_icon_equipped"].gameObject.SetActive(aShow);
	}

	public void SetShowDressEquipped(bool aShow)
	{
		_UISpriteDic["spr_icon_dressed"].gameObject.SetActive(aShow);
	}

	public void SetCostOver(bool aCostOver)
	{
		_UISpriteDic["spr_ov_cost_over"].gameObject.SetActive(aCostOver);
	}

	private void Init()
	{
		_UITextureDic["tex_equip_icon"].gameObject.SetActive(true);
		_UISpriteDic["spr_ov_cost_over"].gameObject.SetActive(false);
		_UISpriteDic["spr_bottom"].gameObject.SetActive(false);
		_UISpriteDic["spr_icon_equipped"].gameObject.SetActive(false);
		_UISpriteDic["spr_icon_dressed"].gameObject.SetActive(false);
		if (_UISpriteDic.ContainsKey("spr_new")) _UISpriteDic["spr_new"].gameObject.SetActive(false);
	}

	public void SetEquipIconDataInternal()
	{
		SetCostOver(_EquipIconData._CostOver);
		SetTUserEquipInternal();

		// SetTUserEquipInternal has already set an "LV n" label; the listed modes overwrite it,
		// and any other mode keeps the level label.
		switch (_EquipIconData._LabelMode)
		{
			case FilterSortAlgorithms.EquipSortMode.COST:					SetLabel(_EquipIconData._TUserEquip.Equip.cost.ToString());						break;
			// Level is read from the cached params at index 0 and truncated to int, e.g. 12.7
			// shows as 12.
			case FilterSortAlgorithms.EquipSortMode.LEVEL:					SetLabel(((int)_EquipIconData._TUserEquip.GetCachedEquipParams(0).lv).ToString());break;
			case FilterSortAlgorithms.EquipSortMode.RARITY:					SetLabel(_EquipIconData._TUserEquip.Equip.rare.ToString());						break;
			// Every element mode shows the same BriefValue rather than a per-element figure.
			case FilterSortAlgorithms.EquipSortMode.VANILLA:
			case FilterSortAlgorithms.EquipSortMode.FIRE:
			case FilterSortAlgorithms.EquipSortMode.ICE:
			case FilterSortAlgorithms.EquipSortMode.THUNDER:
			case FilterSortAlgorithms.EquipSortMode.LIGHT:
			case FilterSortAlgorithms.EquipSortMode.DARK:
				SetLabel(_EquipIconData._TUserEquip.BriefValue().ToString());
				break;
		}
	}

	public void SetTUserEquipInternal()
	{
		SetMEquipInternal();
		ChangeEquipLabel();
		SetLabel("LV " + _TUserEquip.EquipLv.lv.ToString());
		// SetMEquipInternal has just hidden this marker; it reappears only when the equip is at
		// max level and both the evolution materials and the gold are available.
		_UISpriteDic["tex_evo_icon"].gameObject.SetActive(_TUserEquip.HasAllEvolutionMaterials() && _TUserEquip.IsMaxLv() && _TUserEquip.HasEvolvableGold());
		if (_UISpriteDic.ContainsKey("spr_new")) _UISpriteDic["spr_new"].gameObject.SetActive(_TUserEquip._NewFlag);
	}

	private void SetMEquipInternal()
	{
		// The texture depends on _ChangeGender; when loading returns nothing the previous texture
		// stays on screen.
		Texture2D l_Texture = _MEquip.LoadIconImage128(_ChangeGender);
		if(l_Texture)
		{
			Texture2D l_MaskTexture = _MEquip.LoadIconMaskImage128(_ChangeGender); 
			_EquipIconUIMaskTexture.SetTexture(l_Texture, l_MaskTexture);
		}
		_UISpriteDic["tex_evo_icon"].gameObject.SetActive(false);
	}

	public void ChangeEquipLabel()
	{
		// At most one of the two markers is ever on: the equipped marker requires a non-dress
		// position, so a dress position shows only the dressed marker.
		_UISpriteDic["spr_icon_equipped"].gameObject.SetActive(IsEquip(_TUserEquip.position_id) && !IsDressEquip(_TUserEquip.position_id));
		_UISpriteDic["spr_icon_dressed"].gameObject.SetActive(IsDressEquip(_TUserEquip.position_id));
	}

	/// <summary>
	/// Positions 1 to 4 inclusive count as equipped; 0, negatives and anything above 4 do not.
	/// </summary>
	public bool IsEquip(int position_id)
	{
		if(position_id < 1) return false;
		if(position_id > 4) return false;
		return true;
	}

	public bool IsDressEquip(int position_id)
	{
		if(position_id == (int)EquipPosition.dressHead) return true;
		if(position_id == (int)EquipPosition.dressBody) return true;
		return false;
	}
}
