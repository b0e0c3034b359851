/*
 * Shows one of three equipment status pages in a single panel. The arrow buttons wired in AwakeRun
 * only change _StatusMode. Each UpdateRun reads that mode to pick the switcher page and header
 * text. It then recomputes the current-minus-last battle parameter differences and calls the base
 * class's SetBase, SetTypeAtk and SetTypeDef.
 */
using UnityEngine;

public class parts_all_equip_status_plate : parts_equip_status_plate_base
{
	public enum StatusMode
	{
		base_status,
		type_atk,
		type_def
	}
	public StatusMode _StatusMode = StatusMode.base_status;

    UILabel headerTitleLabel;

    protected override void AwakeRun()
	{
		BaseAwakeRun();

        // The left arrow cycles base_status → type_atk → type_def → base_status. The ++ relies on
        // the enum's declaration order, so reordering the enum changes the cycle.
        _UIButtonDic["btn_arrow_l"].SetOnClick(() =>
		{
            SingletonMonoBehaviour<SoundManager>.instance.
                PlaySE(1, 5, 0f, false, -1, 0.05f);

            switch (_StatusMode)
			{
            case StatusMode.base_status:
            case StatusMode.type_atk:
                _StatusMode++;
				break;
            case StatusMode.type_def:
                _StatusMode = StatusMode.base_status;
                break;
			}
		});

		_UIButtonDic["btn_arrow_r"].SetOnClick(() =>
		{
            SingletonMonoBehaviour<SoundManager>.instance.
                PlaySE(1, 5, 0f, false, -1, 0.05f);

            // The right arrow runs the reverse cycle, base_status → type_def → type_atk. This
            // follows the header numbering 1/3, 2/3, 3/3 that UpdateRun assigns.
            switch (_StatusMode)
            {
            case StatusMode.base_status:
                _StatusMode = StatusMode.type_def;
                break;
            case StatusMode.type_atk:
            case StatusMode.type_def:
                _StatusMode--;
                break;
            }
		});

        headerTitleLabel = _UILabelDic["lbl_header_title"];
    }

	protected override void UpdateRun()
	{
		switch(_StatusMode)
		{
		case StatusMode.base_status:
			_SwitcherRootDic["swt_status"].Activate("base_status");
            headerTitleLabel.text = "装備ステータス (1/3)";
            break;
		case StatusMode.type_atk:
			_SwitcherRootDic["swt_status"].Activate("type_atk_status");
            headerTitleLabel.text = "装備ステータス (3/3)";
            break;
		case StatusMode.type_def:
			_SwitcherRootDic["swt_status"].Activate("type_def_status");
            headerTitleLabel.text = "装備ステータス (2/3)";
            break;
		}

		// The diffs are rebuilt every update, so setting Cur and Last anywhere is enough for the
		// next frame to show the change.
		_BattleParamMainDiff = _BattleParamMainCur - _BattleParamMainLast;
		_BattleParamSubDiff = _BattleParamSubCur - _BattleParamSubLast;

		SetBase();
		SetTypeAtk();
		SetTypeDef();
	}
}
