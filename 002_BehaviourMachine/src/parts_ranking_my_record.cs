/*
 * The player's own record panel, with a toggle between the ranking top and the player's own row.
 * _Self tracks which view is shown. SetFocusTop resets it to top on every enable and on each
 * weapon button press, and hides the switcher's parent when UserDataManager has no personal
 * ranking data. SetFocusButton, wired by parts_body_ranking, flips between the two views and calls
 * the matching list action.
 */
using System;

using UnityEngine;

public class parts_ranking_my_record : UIParts2
{
	public	parts_ranking_user_plate	_parts_ranking_user_plate_User			;

	public	static	parts_ranking_my_record		instance		;

	public	bool	_Self	;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		instance = this;
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		SetFocusTop();
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

	}

	public	void	SetMyRank(RankingData aMyRank)
	{
		if (!_parts_ranking_user_plate_User)
		{
			_parts_ranking_user_plate_User = this.GetParts<parts_ranking_user_plate>("parts_ranking_user_plate_User");
		}

		// 自分の順位の情報がnullになるたびにプレハブが再生成されるので再生成待ちをいれておく
		_parts_ranking_user_plate_User.gameObject.SetActive(false);
		// The plate is filled and shown again only after a zero wait on GameCoreRoot.
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () =>
		{
			_parts_ranking_user_plate_User.SetPlate(aMyRank, true);
			_parts_ranking_user_plate_User.gameObject.SetActive(true);
		});

	}

	public	void	SetFocusTop()
	{
		if(UserDataManager.instance.rankingDataPersonal == null)
		{
			_SwitcherRootDic["swt_tex"].transform.parent.gameObject.SetActive(false);

		}else{
			_SwitcherRootDic["swt_tex"].transform.parent.gameObject.SetActive(true);
		}
		
		_UIButtonDic["btn_Focus"].gameObject.SetActive(true);

		_Self = false;
		_SwitcherRootDic["swt_tex"].Activate("swt_top");
	}

	public	void	SetFocusButton(Action aForcusTop,Action aForcusSelf)
	{
		UIButtonExtension.SetOnClick(_UIButtonDic["btn_Focus"], () =>
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);

			// The blocker on this object is raised, and the delayed callback releases it after
			// 0.5.
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, true);

			// SE再生前の下ごしらえが長くなっているので入力タイミングが遅れる処理にブロックを入れておく
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.5f, () =>
			{
				SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);
			});

			// The switch to self happens only when personal data exists. Otherwise the press only
			// plays the sound and raises the blocker, and _Self stays false.
			if( _Self == false)
			{
				if(UserDataManager.instance.rankingDataPersonal != null)
				{
					aForcusSelf();
					_SwitcherRootDic["swt_tex"].Activate("swt_user");
					_Self = true;
				}

			}else{

				// Back to top: the switcher shows the top view, the list is asked for the top and
				// _Self is cleared.
				_SwitcherRootDic["swt_tex"].Activate("swt_top");
				aForcusTop();
				_Self = false;
			}

		}, false);
	}
}
