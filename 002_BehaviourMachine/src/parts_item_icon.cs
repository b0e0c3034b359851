/*
 * Shows an item icon from an ItemIconData wrapper, a user-owned TUserItem or a master MItem.
 * Substantiate picks the branch by type and draws through a chain: SetItemIconDataInternal calls
 * SetTUserItemInternal, which calls SetMItemInternal, and each later step overwrites the label.
 * Wrapper and icon are linked both ways. Substantiate registers the icon and a count-change
 * callback that starts the label pop, UnSubstantiate drops the icon link, and ItemIconData.Update
 * redraws through that link.
 */
using System;
using UnityEngine;

public class ItemIconData : CountableIconData
{
	public TUserItem _TUserItem;
	public parts_item_icon _PartsItemIcon;

	public ItemIconData(TUserItem aTUserItem)
	{
		_TUserItem = aTUserItem;
	}

	public string GetLabel()
	{
		if (selectCnt == 0)
		{
			return "x " + _TUserItem.num.ToString();
		}
		return "[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorChange.ToHex() + "]" +
				selectCnt.ToString() + 
				" [ffffff]/ " +
				_TUserItem.num.ToString(); 
	}

	public void Update()
	{
		// Unity's object check treats a destroyed icon as false, and UnSubstantiate sets the link
		// to null, so either case skips the redraw.
		if(_PartsItemIcon)
		{
			_PartsItemIcon.Substantiate(_PartsItemIcon._Obj);
		}
	}
}

public class parts_item_icon : parts_icon<parts_item_icon>
{
	public MItem _MItem;
	public TUserItem _TUserItem;
	public ItemIconData _ItemIconData;
	public parts_item_small_description _PartsItemSmallDescription;

	/// <summary>
	/// Cleared on every enable, so the icon holds no data until the next Substantiate.
	/// </summary>
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		_MItem = null;
		_TUserItem = null;
		_ItemIconData = null;
	}

	public override parts_popup GetPopup()
	{
		return _PartsItemSmallDescription;
	}

	public void TogglePopUp(parts_item_small_description aPartsItemSmallDescription)
	{
		if (aPartsItemSmallDescription.TogglePopup(this, _UIWidgetMaxDepth.panel.depth + 5, false))
		{
			_PartsItemSmallDescription = aPartsItemSmallDescription;
			_PartsItemSmallDescription.SetDescription(_MItem);
			_PartsItemSmallDescription.SetPivot(GetDir(this.transform.position, new Vector2(0.6f, 0)));
		}
		else
		{
			// On close the stored popup is cleared, so GetPopup then returns null.
			_PartsItemSmallDescription = null;
		}
	}

	public override void Substantiate(System.Object aObj)
	{
		_Obj = aObj;
		
		if(aObj is ItemIconData)
		{
			_ItemIconData = (ItemIconData)aObj;
			_ItemIconData._OnChangeCnt = () => 
			{
				LabelScaleStart();
			};
			_TUserItem = _ItemIconData._TUserItem;
			_MItem = _TUserItem.Item;
			_ItemIconData._PartsItemIcon = this;
			Init();
			SetItemIconDataInternal();
		}
		if(aObj is TUserItem)
		{
			_TUserItem = (TUserItem)aObj;
			_MItem = _TUserItem.Item;
			Init();
			SetTUserItemInternal();
		}
		if(aObj is MItem)
		{
			_MItem = (MItem)aObj;
			Init();
			SetMItemInternal();
		}
	}

    public override void UnSubstantiate(System.Object aObj)
    {
        if (aObj is ItemIconData)
        {
            _ItemIconData = (ItemIconData)aObj;
            _ItemIconData._PartsItemIcon = null;
        }
    }

	public void SetTUserItem(TUserItem aTUserItem)
	{
		_Obj = aTUserItem;
		Substantiate(_Obj);
	}

	public void SetMItem(MItem aMItem)
	{
		_Obj = aMItem;
		Substantiate(_Obj);
	}

	public void SetMItemNum(MItem aMItem, int aItemNum)
	{
		_Obj = aMItem;
		Substantiate(_Obj);
		// Must follow Substantiate, because the MItem branch sets no label; this adds the given
		// count.
		SetLabel("x " + aItemNum.ToString());
	}

	private void Init()
	{
		_UISpriteDic["spr_bottom"].gameObject.SetActive(false);
		_UISpriteDic["spr_new"].gameObject.SetActive(false);
	}

	public void SetMItemInternal()
	{
		Texture l_Texture = _MItem.LoadIconImage128();
		if(l_Texture)
		{
			_UITextureDic["tex_item_icon"].mainTexture = l_Texture;
		}
	}

	public void SetTUserItemInternal()
	{
		SetMItemInternal();
		SetLabel("x " + _TUserItem.num.ToString());
	}

	public void SetItemIconDataInternal()
	{
		SetTUserItemInternal();
		// Overwrites the plain "x num" label with the wrapper's selection-aware one.
		SetLabel(_ItemIconData.GetLabel());
	}
}
