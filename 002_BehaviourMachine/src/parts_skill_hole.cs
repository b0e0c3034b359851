/*
 * Skill socket that switches its "swt_icon" child to the active or passive sprite by hole type;
 * other values change nothing.
 */
using UnityEngine;

public class parts_skill_hole : UIParts2 {
	public enum HoleType {
		active_skill,
		passive_skill,
	};

	public void SetHole( HoleType aHoleType ) {
		switch( aHoleType ) {
			case HoleType.active_skill:
				_SwitcherRootDic["swt_icon"].Activate( "spr_active_skill");
				break;
			case HoleType.passive_skill:
				_SwitcherRootDic["swt_icon"].Activate( "spr_passive_skill");
				break;
			default:
				break;
		}
	}
}
