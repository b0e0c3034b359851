/*
 * Shows an equipment item's current and maximum durability, both as text and as a gauge whose
 * colour depends on the percentage left. Assigning tUserEquip only flags the change; the next
 * UpdateRun draws it once and clears the flag.
 */
using UnityEngine;

/**
	parts_durabillity
*/

public class parts_durabillity
	: UIParts2 {

	/** コンストラクタ */
	public parts_durabillity(){}


    public	TUserEquip	_TUserEquip;
    public	TUserEquip	tUserEquip {
		set {
			_TUserEquip = value;
			_Set = true;
		}
	}
	public	bool		_Set   = false;

	/** UniUpdate */
	protected override void UpdateRun () {

		if ( _Set ) {
			_UILabelDic["lbl_val"].text = _TUserEquip.durability + "/" + _TUserEquip.Equip.durability;

			int per = _TUserEquip.GetDurabilityPercentage();
			// Above 70 percent uses green and hides the status switcher, 41 to 70 uses yellow, and
			// 40 or less uses red. For example, exactly 70 is yellow and exactly 40 is red.
			if ( per > 70 ) {
				_SwitcherRootDic["spr_bg"].Activate("slider_green");
				_UISliderDic["slider_green"].value = _TUserEquip.GetDurabilityNormarized();
				_SwitcherRootDic["status"].gameObject.SetActive( false );
			}else if ( per > 40 ) {
				_SwitcherRootDic["spr_bg"].Activate("slider_yellow");
				_UISliderDic["slider_yellow"].value = _TUserEquip.GetDurabilityNormarized();			
			}else {
				_SwitcherRootDic["spr_bg"].Activate("slider_red");
				_UISliderDic["slider_red"].value = _TUserEquip.GetDurabilityNormarized();			
			}

			_Set = false;
		}

	}
}
