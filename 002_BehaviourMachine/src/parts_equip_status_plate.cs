/*
 * A two-page equipment status plate that switches between base and composition pages. Callers
 * supply "last" and "current" battle parameters through SetMEquip or one of the SetBattleParam
 * overloads. Each UpdateRun recomputes their difference and redraws through the base class's
 * setters. SetMainLabel hides rows whose value is zero and re-lays out the title grid. The arrow
 * buttons only toggle the mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class parts_equip_status_plate : parts_equip_status_plate_base
{
	public enum StatusMode
	{
		base_status,
		composition_status	// 合成用
    }

	public StatusMode _StatusMode = StatusMode.base_status;

	public GameObject _GoTitleRoot;
	public GameObject _GoMainValRoot;
	public GameObject _GoSubValRoot;
	public GameObject _GoArrowL;
	public GameObject _GoArrowR;

	public List<Transform> _TraListTitle = new List<Transform>();
	public List<Transform> _TraListMainVal = new List<Transform>();
	public List<Transform> _TraListSubVal = new List<Transform>();

	protected override void OnValidateEdit()
	{
		base.OnValidateEdit();

		// In the editor, the three child lists are rebuilt from the root objects, so they match
		// the hierarchy by index order.
		_TraListTitle.Clear();
		_TraListMainVal.Clear();
		_TraListSubVal.Clear();

		for(int i=0; i<_GoTitleRoot.transform.childCount; i++)
		{
			_TraListTitle.Add(_GoTitleRoot.transform.GetChild(i));
		}

		for(int i=0; i<_GoMainValRoot.transform.childCount; i++)
		{
			_TraListMainVal.Add(_GoMainValRoot.transform.GetChild(i));
		}

		for(int i=0; i<_GoSubValRoot.transform.childCount; i++)
		{
			_TraListSubVal.Add(_GoSubValRoot.transform.GetChild(i));
		}
	}

	protected override void AwakeRun()
	{
		BaseAwakeRun();

		// With only two modes, both arrows do the same thing: each click toggles between
		// base_status and composition_status.
		_UIButtonDic["btn_arrow_l"].SetOnClick(() =>
		{
            SingletonMonoBehaviour<SoundManager>.instance.
                PlaySE(1, 3, 0f, false, -1, 0.05f);
            
			if (_StatusMode == StatusMode.base_status)
			{
				_StatusMode = StatusMode.composition_status;
			}
			else
			{
				_StatusMode = StatusMode.base_status;
			}
		});
		
		_UIButtonDic["btn_arrow_r"].SetOnClick(() =>
		{
            SingletonMonoBehaviour<SoundManager>.instance.
                PlaySE(1, 3, 0f, false, -1, 0.05f);
            
			if (_StatusMode == StatusMode.base_status)
			{
				_StatusMode = StatusMode.composition_status;
			}
			else
			{
				_StatusMode = StatusMode.base_status;
			}
		});

		// Each value transform is re-parented under the title at the same index. This needs at
		// least as many titles as main or sub values, or the index lookup fails.
		var numMain = _GoMainValRoot.transform.childCount;
		for(int i=0;i<numMain; i++)
		{
			_TraListMainVal[i].parent = _TraListTitle[i];
		}

		var numSub = _GoSubValRoot.transform.childCount;
		for(int i=0;i<numSub; i++)
		{
			_TraListSubVal[i].parent = _TraListTitle[i];
		}
	}

	public void SetMEquip(MEquip aMEquip)
	{
		// Cur and Last are set to the same value, so the difference shows zero. The sub params are
		// zeroed, and the arrows are hidden because there is nothing to compare.
		_BattleParamMainCur = aMEquip.GetEquipParams(0);
		_BattleParamMainLast = aMEquip.GetEquipParams(0);
		_BattleParamSubCur = BattleParam.zero;
		_BattleParamSubLast = BattleParam.zero;
		_GoArrowL.SetActive(false);
		_GoArrowR.SetActive(false);
	}

	public void SetBattleParam(BattleParam aBattleParamMain, BattleParam aBattleParamJewel, bool aForComposition = false)
	{
		// Same-value overload: no difference is shown, and the arrows appear only when
		// aForComposition is true.
		_BattleParamMainCur = aBattleParamMain;
		_BattleParamMainLast = aBattleParamMain;
		_BattleParamSubCur = aBattleParamJewel;
		_BattleParamSubLast = aBattleParamJewel;
		_GoArrowL.SetActive(aForComposition);
		_GoArrowR.SetActive(aForComposition);
	}
	public void SetBattleParam(BattleParam aBattleParamFromMain, BattleParam aBattleParamToMain,
		BattleParam aBattleParamFromJewel, BattleParam aBattleParamToJewel, bool aForComposition = false)
	{
		// The from values become Last and the to values become Cur. For example, from 10 to 15
		// gives a difference of 5 in UpdateRun.
		_BattleParamMainCur = aBattleParamToMain;
		_BattleParamMainLast = aBattleParamFromMain;
		_BattleParamSubCur = aBattleParamToJewel;
		_BattleParamSubLast = aBattleParamFromJewel;

		_GoArrowL.SetActive(aForComposition);
		_GoArrowR.SetActive(aForComposition);
	}
	
	protected override void SetMainLabel(string aLabelName, float aVal)
	{
		var label = _UILabelDic[aLabelName];

		// A zero value hides the label's parent, and a non-zero value shows it. The grid is
		// repositioned only when visibility actually changes, not on every update.
		if(aVal != 0f)
		{
			if(label.transform.parent.gameObject.activeSelf == false)
			{
				label.transform.parent.gameObject.SetActive(true);
				_UIGridDic["grid_title"].RepositionNow();
			}
			label.text = aVal.ToString();
		}
		else
		{
			if(label.transform.parent.gameObject.activeSelf == true)
			{
				label.transform.parent.gameObject.SetActive(false);
				_UIGridDic["grid_title"].RepositionNow();
			}
		}
	}

	protected override void UpdateRun()
	{
		switch(_StatusMode)
		{
		case StatusMode.base_status:
			_SwitcherRootDic["swt_status"].Activate("base_status");
			break;
		case StatusMode.composition_status:
			_SwitcherRootDic["swt_status"].Activate("composition_status");
			break;
		}

		// The diffs are recomputed every update, before the setters run, so changes from the
		// SetBattleParam calls take effect on the next frame.
		_BattleParamMainDiff = _BattleParamMainCur - _BattleParamMainLast;
		_BattleParamSubDiff = _BattleParamSubCur - _BattleParamSubLast;

		SetBase();
		SetTypeAtk();
		SetTypeDef();
	}
}
