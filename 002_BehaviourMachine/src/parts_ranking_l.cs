/*
 * Left panel of the ranking screen. Setting mode activates the matching child of swt_panel and,
 * after a zero wait on GameCoreRoot, looks up that child's part if it is not yet assigned. In
 * weapon mode it then clicks the sword toggle and, after another zero wait, binds the sword and
 * hammer buttons. Those buttons reload the shared user-plate list for their weapon, reset the
 * my-record focus and slide in the right panel through parts_body_ranking.instance. _Mode is
 * written right after the switch, so the getter reports the new mode before the deferred lookups
 * have run.
 */
using UnityEngine;

public class parts_ranking_l : UIParts2
{
	public	enum	Mode
	{
		event_ranking		,
		contribute_ranking	,
		weapon_ranking		,
	}

	private	Mode	_Mode	;

	public	Mode	mode
	{
		get
		{
			return _Mode;
		}
		set
		{
			switch (value)
			{
			case Mode.event_ranking:

				_SwitcherRootDic["swt_panel"].Activate("event");

				// The lookup is deferred through a zero-delay wait rather than done at once, so it
				// runs after Activate has changed which child is active.
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () =>
				{
					if (!_parts_ranking_l_event)
					{
						_parts_ranking_l_event = this.GetParts<parts_ranking_l_event>("parts_ranking_l_event");
					}
				});
				break;
				
			case Mode.contribute_ranking:
				
				_SwitcherRootDic["swt_panel"].Activate("contribute");
				
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () =>
				{
					if (!_parts_ranking_l_contribute)
					{
						_parts_ranking_l_contribute = this.GetParts<parts_ranking_l_contribute>("parts_ranking_l_contribute");
					}
				});
				break;
				
			case Mode.weapon_ranking:
				
				_SwitcherRootDic["swt_panel"].Activate("weapon");

				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () =>
				{
					if (!_parts_ranking_l_weapon)
					{
						_parts_ranking_l_weapon = this.GetParts<parts_ranking_l_weapon>("parts_ranking_l_weapon");
					}

					// The sword toggle's OnClicked is called directly, keeping the toggle in step
					// with the sword list that parts_body_ranking loads on entry.
					_parts_ranking_l_weapon.transform.Find("btnGrid/btn_sword").gameObject.GetComponent<ObderelUIToggleButtonColorState>().OnClicked();

					SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () =>
					{
						    // Each handler resets my-record to the top view and sets gWeapon
						    // before Reload, so the list fetches that weapon. Then it relabels and
						    // shows the right panel.
						    _parts_ranking_l_weapon.OnClickSword(() =>
						    {
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);
								parts_ranking_my_record.instance.SetFocusTop();
								parts_ranking_user_plate_list.gWeapon = parts_ranking_user_plate_list.Weapon.sword;
								parts_ranking_user_plate_list.instance.Reload();
						    	parts_body_ranking.instance.MoveInRightPanel("剣ランキング");
						    });

						    _parts_ranking_l_weapon.OnClickHammer(() =>
						    {
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);
								parts_ranking_my_record.instance.SetFocusTop();
								parts_ranking_user_plate_list.gWeapon = parts_ranking_user_plate_list.Weapon.hammer;
								parts_ranking_user_plate_list.instance.Reload();
						    	parts_body_ranking.instance.MoveInRightPanel("斧ランキング");
						    });
					});
				});
				break;
			}

			_Mode = value;
		}
	}

	public	parts_ranking_l_event			_parts_ranking_l_event			;
	public	parts_ranking_l_weapon			_parts_ranking_l_weapon			;
	public	parts_ranking_l_contribute		_parts_ranking_l_contribute		;
}
