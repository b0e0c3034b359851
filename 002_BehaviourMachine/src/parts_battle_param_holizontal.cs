/*
 * Shows the seven battle parameters of the static _TUFL user on labels, once per enable.
 * OnEnableRun clears _TUFL and rearms _ExecUpdate. Once other code assigns _TUFL, the next Update
 * fills the labels and disarms itself, so later changes to _TUFL are not shown until the part is
 * enabled again.
 */
using UnityEngine;

public class parts_battle_param_holizontal : UIParts2
{
	private bool _ExecUpdate = true;

	public static PublicUserData _TUFL = null;

	private void Update()
	{
		if (_TUFL != null && _ExecUpdate) {
			_ExecUpdate = false;

			_UILabelDic["lbl_hp_val"].text = _TUFL.parameter.hp.ToString();
			_UILabelDic["lbl_patk_val"].text = _TUFL.parameter.atk.ToString();
			_UILabelDic["lbl_matk_val"].text = _TUFL.parameter.spell_atk.ToString();
			_UILabelDic["lbl_dodge_val"].text = _TUFL.parameter.avoid.ToString();
			_UILabelDic["lbl_pdef_val"].text = _TUFL.parameter.def.ToString();
			_UILabelDic["lbl_mdef_val"].text = _TUFL.parameter.spell_def.ToString();
			_UILabelDic["lbl_critical_val"].text = _TUFL.parameter.critical.ToString();
		}
	}

	protected override void OnEnableRun()
	{
		_TUFL = null;
		this._ExecUpdate = true;
	}
}
