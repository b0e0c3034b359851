/*
 * Shows a before/after comparison of battle parameters. The base values go into the left labels.
 * The signed difference (after minus base) goes into the right labels, coloured by its sign.
 * Setting either property only stores the value and raises a flag, and the next UpdateRun writes
 * the labels. The base flag is never cleared, so once a base is set the left labels are rewritten
 * every frame. The after flag is cleared after one write.
 */
using UnityEngine;

/**
	parts_battle_param_before_after
*/

public class parts_battle_param_before_after
	: UIParts2 {


	/** コンストラクタ */
	public parts_battle_param_before_after(){}


	/** override Awake */
	protected override void AwakeRun () {

		base.AwakeRun();

		// Every difference label stays hidden until a difference has been written; SetColorText
		// switches each one back on.
		_UILabelDic["lbl_hp_val_right"].gameObject.SetActive(false);
		_UILabelDic["lbl_patk_val_right"].gameObject.SetActive(false);
		_UILabelDic["lbl_pdef_val_right"].gameObject.SetActive(false);
		_UILabelDic["lbl_matk_val_right"].gameObject.SetActive(false);
		_UILabelDic["lbl_mdef_val_right"].gameObject.SetActive(false);
		_UILabelDic["lbl_dodge_val_right"].gameObject.SetActive(false);
		_UILabelDic["lbl_critical_val_right"].gameObject.SetActive(false);
	}


	// BattleParam
	public BattleParam _BattleParamBase;
	/// <summary>
	/// Write-only: it stores the base and raises _SetBase, so the labels change on the next
	/// UpdateRun, not here.
	/// </summary>
	public BattleParam battleParamBase {
		set {
			_BattleParamBase = value;
			_SetBase = true;
		}
	}
	public BattleParam _BattleParamAfter;
	/// <summary>
	/// Write-only as well; the difference is computed in UpdateRun, so the base should be assigned
	/// before or in the same frame as this.
	/// </summary>
	public BattleParam battleParamAfter {
		set {
			_BattleParamAfter = value;
			_SetAfter = true;
		}
	}
	public	bool	_SetBase = false;
	public	bool	_SetAfter = false;


	/** UILabelにカラー付き文字を表示する */
	private void SetColorText ( UILabel aUILabel , int aVal ) {

		string coloredText = string.Empty;

		// Zero and negative differences get the blue NGUI colour prefix and positive ones get red.
		// For example, -5 becomes "[0000ff]-5", 0 becomes "[0000ff]0" and 12 becomes "[ff0000]12".
		if ( aVal <= 0 ) {
			coloredText += "[0000ff]";
		}else {
			coloredText += "[ff0000]";
		}

		coloredText += aVal.ToString();

		aUILabel.text = coloredText;

		aUILabel.gameObject.SetActive( true );
	}


	/** UniUpdate */
	protected override void UpdateRun () {
		if ( _SetBase ) {

			_UILabelDic["lbl_hp_val_left"   ].text = _BattleParamBase.hp.ToString();
			_UILabelDic["lbl_patk_val_left" ].text = _BattleParamBase.atk.ToString();
			_UILabelDic["lbl_pdef_val_left" ].text = _BattleParamBase.def.ToString();
			_UILabelDic["lbl_matk_val_left" ].text = _BattleParamBase.spell_atk.ToString();
			_UILabelDic["lbl_mdef_val_left" ].text = _BattleParamBase.spell_def.ToString();
			_UILabelDic["lbl_dodge_val_left"  ].text = _BattleParamBase.avoid.ToString();
			_UILabelDic["lbl_critical_val_left"].text = _BattleParamBase.critical.ToString();
			
			_BattleParamBase.hp.ToString();
			_BattleParamBase.atk.ToString();
			_BattleParamBase.def.ToString();
			_BattleParamBase.spell_atk.ToString();
			_BattleParamBase.spell_def.ToString();
			_BattleParamBase.avoid.ToString();
			_BattleParamBase.critical.ToString();
		}


		if ( _SetAfter ) {

			// The difference comes from BattleParam's subtraction operator. Each field is then
			// cast to int below, which drops any fractional part toward zero.
			BattleParam subParam = _BattleParamAfter - _BattleParamBase;

			SetColorText( _UILabelDic["lbl_hp_val_right"] ,     (int)subParam.hp );
			SetColorText( _UILabelDic["lbl_patk_val_right"] ,   (int)subParam.atk );
			SetColorText( _UILabelDic["lbl_pdef_val_right"] ,   (int)subParam.def );
			SetColorText( _UILabelDic["lbl_matk_val_right"] ,   (int)subParam.spell_atk );
			SetColorText( _UILabelDic["lbl_mdef_val_right"] ,   (int)subParam.spell_def );
			SetColorText( _UILabelDic["lbl_dodge_val_right"] ,  (int)subParam.avoid );
			SetColorText( _UILabelDic["lbl_critical_val_right"] , (int)subParam.critical );

			// Cleared so the differences are drawn once per assignment; assigning battleParamAfter
			// again triggers another pass.
			_SetAfter = false;
		}
	}
}
