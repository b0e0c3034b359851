/*
 * Drives the ranking screen body, which has four modes: top, event, contribute and weapon. It
 * caches seven child panels, and each mode shows or hides them, labels the frames, points the
 * shared user-plate list at a matching mode and records the mode in the static gMode. The Set*
 * entry points run on first update to rebuild whatever gMode holds, so another screen can set
 * gMode before reopening this one; the To* entry points are called from button callbacks. instance
 * is set in Awake so sibling panels can call back in, for example MoveInRightPanel from the weapon
 * buttons. A help dialog opens the first time the screen is enabled, and a player preference
 * remembers it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class parts_body_ranking : UIParts2
{
	/// <summary>
	/// Screen states. gMode holds one of them, and OnUpdateFirstRun switches on it to rebuild the
	/// layout.
	/// </summary>
	public	enum	Mode
	{
		top							,
		event_ranking				,
		contribute_ranking			,
		weapon_ranking				,
	}

	/// <summary>
	/// Assigned in AwakeRun. parts_ranking_l and the reward-screen back handlers reach the live
	/// screen through it.
	/// </summary>
	public	static	parts_body_ranking	instance	;
	
	/// <summary>
	/// Static, so it keeps its value after the screen is left; its default is top, the first
	/// member. The reward back buttons set it before reopening UIRanking, so the first update
	/// restores that mode.
	/// </summary>
	public	static	Mode				gMode		;

	public	parts_rankng_top			_parts_rankng_top			;
	public	parts_ranking_my_record		_parts_ranking_my_record	;
	public	parts_ranking_l				_parts_ranking_l			;
	public	parts_r_frame				_parts_r_frame				;
	public	parts_ranking_user_plate_list	_parts_ranking_user_plate_list	;
	public	parts_l_frame				_parts_l_frame				;
	public	parts_rankng_npc			_parts_rankng_npc			;

	/// <summary>
	/// Filled by GetRemainTime in Top and read only there, to build the deadline label.
	/// </summary>
	private	double						_RemainDay					;
	private	double						_RemainHour					;
	private	double						_RemainMin					;

	/// <summary>
	/// Shared with parts_ranking_l_contribute, which reapplies this title and info text when coming
	/// back from the reward screen.
	/// </summary>
	public static string koukendoRankingInfo = "共闘貢献度を競うランキングです\n色んな人と共闘すれば順位が上がります\n報酬もあるので積極的に共闘しましょう";
	public static string koukendoRankingTitle = "貢献度ランキング";

	protected override void AwakeRun()
	{
		base.AwakeRun();

		instance = this;

		SetParts();
	}

	protected override void OnEnableRun()
	{
		// The key defaults to 0, so help shows on the first enable. It is set to 1 and saved at
		// once, so it is not shown again on later enables.
		var helpFlg = PlayerPrefs.GetInt("RANKING_HELP" , 0);
		
		if(helpFlg == 0)
		{
			DialogManager.OpenRankingHelp1();
			PlayerPrefs.SetInt("RANKING_HELP" , 1);
			PlayerPrefs.Save();
		}
	}
			
	/// <summary>
	/// Each panel is looked up by name only when its field is empty or its object has been
	/// destroyed, since Unity objects test false in both cases.
	/// </summary>
	private	void	SetParts()
	{
		if (!_parts_rankng_top)
		{
			_parts_rankng_top = this.GetParts<parts_rankng_top>("parts_rankng_top");
		}

		if (!_parts_ranking_my_record)
		{
			_parts_ranking_my_record = this.GetParts<parts_ranking_my_record>("parts_ranking_my_record");
		}

		if (!_parts_ranking_l)
		{
			_parts_ranking_l = this.GetParts<parts_ranking_l>("parts_ranking_l");
		}

		if (!_parts_r_frame)
		{
			_parts_r_frame = this.GetParts<parts_r_frame>("parts_r_frame");
		}

		if (!_parts_ranking_user_plate_list)
		{
			_parts_ranking_user_plate_list = this.GetParts<parts_ranking_user_plate_list>("parts_ranking_user_plate_list");
		}

		if (!_parts_l_frame)
		{
			_parts_l_frame = this.GetParts<parts_l_frame>("parts_l_frame");
		}

		if (!_parts_rankng_npc)
		{
			_parts_rankng_npc = this.GetParts<parts_rankng_npc>("parts_rankng_npc");
		}

		// The first action asks the list for the top of the ranking, the second for the player's
		// own rank. parts_ranking_my_record picks which one to call from its _Self flag.
		_parts_ranking_my_record.SetFocusButton(() =>
		{
			parts_ranking_user_plate_list.instance.GetTop();

		},
		() =>
		{
			parts_ranking_user_plate_list.instance.GetMyRanking();
		}
		);
	}

	/// <summary>
	/// The variant that passes true to Top, used when restoring the layout on first update. ToTop
	/// passes false and also resets the info text.
	/// </summary>
	public	void	SetTop()
	{
		Top(true);
	}

	public	void	ToTop()
	{
		Top(false);
		SingletonMonoBehaviour<TownUIManager>.instance.SetInfo(UIRanking.infoText);
	}

	/// <summary>
	/// Only the first normal ranking info row is used to find the term. With no rows or no term,
	/// limitStr stays null and is passed on as null.
	/// </summary>
	private	void	Top(bool aDontTransit)
	{
		IList<MNormalRankingInfo> target_list = DatabaseHelper.GetMNormalRankingInfo();

		MTerms terms = null;
		if(target_list.Count != 0)
		{
			terms =DatabaseHelper.GetMTermsById(target_list[0].term_id);
		}
		string limitStr = null;
		if (terms != null)
		{
			terms.GetRemainTime(out _RemainDay , out _RemainHour , out _RemainMin);
			// Example: 2 days left gives the day form ending in 2日. With 0 days, 5 hours and 7
			// minutes it gives 5:07, because minutes are cast to int and padded to two digits by
			// D2 while hours are not padded.
			limitStr = (_RemainDay != 0) ? "貢献度集計締切まで　残り" + _RemainDay + "日" : "貢献度集計締切まで　残り" + _RemainHour + ":" +  ((int)_RemainMin).ToString("D2");
		}

		_parts_rankng_top.SetActiveTransition(true, aDontTransit);
		// The callbacks are, in order, weapon ranking, contribute ranking and event ranking. Each
		// one sets back to ToTop after switching, so back returns here instead of closing. The
		// event one also stores ToTop as parts_ranking_l_event's back action, which that panel
		// reinstalls after returning from the reward screen.
		_parts_rankng_top.SetButtonAndLimitLabel(() =>{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);
			ToWeaponRanking();
			SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(ToTop);
		},() =>{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);
			ToContributeRanking();
			SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(ToTop);
		},() =>{
			ToEventRanking();
			SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(ToTop);
			parts_ranking_l_event.SetBackButton(() =>{
				ToTop();
			});
		},limitStr);

		// Top forwards aDontTransit to every panel. The NPC panel is shown only in this layout and
		// is hidden by every other mode.
		_parts_ranking_my_record.SetActiveTransition(false, aDontTransit);
		_parts_ranking_l.SetActiveTransition(false, aDontTransit);
		_parts_r_frame.SetActiveTransition(false, aDontTransit);
		_parts_ranking_user_plate_list.SetActiveTransition(false, aDontTransit);
		_parts_l_frame.SetActiveTransition(false, aDontTransit);
		_parts_rankng_npc.SetActiveTransition(true, aDontTransit);

		// This replaces any back handler left by a sub-ranking, so back from the top closes the
		// screen.
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(() => {
			
			//Topから戻るときは画面を抜けてしまう。
			SingletonMonoBehaviour<TownUIManager>.instance.Close();
		});

		gMode = Mode.top;
	}

	public	void	SetEventRanking()
	{
		EventRanking(true);
	}

	public	void	ToEventRanking()
	{
		EventRanking(false);
	}

	/// <summary>
	/// The title and info are set inside a wait of 1, so both SetEventRanking and ToEventRanking
	/// get them. For contribute and weapon, only the To* methods set them.
	/// </summary>
	private	void	EventRanking(bool aDontTransit)
	{
		_parts_rankng_top.SetActiveTransition(false, false);
		_parts_ranking_my_record.SetActiveTransition(false, false);
		this.WaitThenCallbackRoutine(1,()=>{
			SingletonMonoBehaviour<TownUIManager>.instance.SetTitle("討伐Ptランキング");
			SingletonMonoBehaviour<TownUIManager>.instance.SetInfo(UIRanking.infoText);
		});

		// Setting mode runs parts_ranking_l's property setter, which switches its panel and looks
		// up the child part on a later tick.
		_parts_ranking_l.mode = parts_ranking_l.Mode.event_ranking;
		_parts_ranking_l.SetActiveTransition(true, false);
		_parts_l_frame.SetActiveTransition(true, false);
		_parts_l_frame.SetLabel("ランキング一覧");

		_parts_r_frame.SetActiveTransition(true, false);
		_parts_r_frame.SetLabel("討伐Ptランキング");

		// The list's gMode must be set before Reload so that the reload fetches this ranking type.
		parts_ranking_user_plate_list.gMode = parts_ranking_user_plate_list.Mode.event_ranking;
		_parts_ranking_user_plate_list.Reload();
		_parts_ranking_user_plate_list.SetActiveTransition(true, false);

		_parts_rankng_npc.SetActiveTransition(false, false);

		gMode = Mode.event_ranking;
	}

	public	void	SetContributeRanking()
	{
		ContributeRanking(true);
	}

	public	void	ToContributeRanking()
	{
		SingletonMonoBehaviour<TownUIManager>.instance.SetTitle(koukendoRankingTitle);
		SingletonMonoBehaviour<TownUIManager>.instance.SetInfo(koukendoRankingInfo);
		
		ContributeRanking(false);
	}

	private	void	ContributeRanking(bool aDontTransit)
	{
		_parts_rankng_top.SetActiveTransition(false, false);
		_parts_ranking_my_record.SetActiveTransition(false, false);

		_parts_ranking_l.mode = parts_ranking_l.Mode.contribute_ranking;
		_parts_ranking_l.SetActiveTransition(true, false);
		// Contribute hides the left frame, while event and weapon show it with a label.
		_parts_l_frame.SetActiveTransition(false, false);

		_parts_r_frame.SetActiveTransition(true, false);
		_parts_r_frame.SetLabel("開拓貢献者一覧");

		parts_ranking_user_plate_list.gMode = parts_ranking_user_plate_list.Mode.contribute_ranking;
		_parts_ranking_user_plate_list.Reload();
		_parts_ranking_user_plate_list.SetActiveTransition(true, false);

		_parts_rankng_npc.SetActiveTransition(false, false);

		gMode = Mode.contribute_ranking;
	}

	public	void	SetWeaponRanking()
	{
		WeaponRanking(true);
	}

	public	void	ToWeaponRanking()
	{
		SingletonMonoBehaviour<TownUIManager>.instance.SetTitle("武器別ランキング");
		SingletonMonoBehaviour<TownUIManager>.instance.SetInfo("武器種毎の個別ランキングです\n宝石や強化素材を用いて\n最強の武器に育てましょう");
		
		WeaponRanking(false);
	}

	private	void	WeaponRanking(bool aDontTransit)
	{
		_parts_rankng_top.SetActiveTransition(false, false);
		_parts_ranking_my_record.SetActiveTransition(false, false);

		_parts_ranking_l.mode = parts_ranking_l.Mode.weapon_ranking;
		_parts_ranking_l.SetActiveTransition(true, false);

		_parts_r_frame.SetActiveTransition(true, false);
		_parts_r_frame.SetLabel("剣ランキング");

		_parts_l_frame.SetActiveTransition(true, false);
		_parts_l_frame.SetLabel("ランキング一覧");

		// Weapon mode always opens on the sword list. gWeapon is set before Reload, and
		// parts_ranking_l's weapon setter clicks the sword toggle to match.
		parts_ranking_user_plate_list.gMode = parts_ranking_user_plate_list.Mode.weapon_ranking;
		parts_ranking_user_plate_list.gWeapon = parts_ranking_user_plate_list.Weapon.sword;
		_parts_ranking_user_plate_list.Reload();
		_parts_ranking_user_plate_list.SetActiveTransition(true, false);
		
		_parts_rankng_npc.SetActiveTransition(false, false);

		gMode = Mode.weapon_ranking;
	}

	/// <summary>
	/// Called by the weapon buttons after the list reloads. It re-shows the right frame and list
	/// and relabels the frame for the chosen weapon.
	/// </summary>
	public	void	MoveInRightPanel(string aRightFrameLabel)
	{
		_parts_r_frame.SetActiveTransition(true, false);
		_parts_ranking_user_plate_list.SetActiveTransition(true, false);

		_parts_r_frame.SetLabel(aRightFrameLabel);
	}

	/// <summary>
	/// Runs once: it rebuilds the layout from gMode, then registers equip icon handlers through
	/// static calls on parts_icon&lt;parts_equip_icon&gt;, not on an instance.
	/// </summary>
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
		
		switch (gMode)
		{
		case Mode.top:
			SetTop();
			break;
		case Mode.event_ranking:
			SetEventRanking();
			break;
		case Mode.contribute_ranking:
			SetContributeRanking();
			break;
		case Mode.weapon_ranking:
			SetWeaponRanking();
			break;
		}

		parts_icon<parts_equip_icon>.SetOnClick(OnClickEquip);
		parts_icon<parts_equip_icon>.SetOnLongClick(OnLongClickEquip);
	}

	/// <summary>
	/// A long press opens the detail dialog for the icon's _MEquip.
	/// </summary>
	public	void	OnLongClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		DialogManager.OpenEquipDetail(aPartsEquipIcon._MEquip);
	}

	/// <summary>
	/// A tap toggles the list's small description popup for this icon.
	/// </summary>
	public	void	OnClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		aPartsEquipIcon.TogglePopUp(parts_ranking_user_plate_list.instance._parts_equip_small_description);
	}
}
