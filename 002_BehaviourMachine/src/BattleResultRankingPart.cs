/*
 * Plays the battle result ranking as one timed coroutine with three stages: total damage, first
 * attacks and support. Each stage counts a label up from 0 while that stage's rank object is
 * shown, and the sequence ends on the total rank animation. Awake hides the object, and
 * StartRanking wakes it and starts the routine. Skip stops the routine and jumps to the final
 * total rank state unless that state is already shown. A flag on BattleResultRanking.instance
 * makes the total rank sound play once, whether the sequence ends normally or is skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResultRankingPart : LordaVik 
{
	[SerializeField]
	private UILabel _ResultCountLbl;
	[SerializeField]
	private UILabel _RankTitleLbl;
	[SerializeField]
	private Animator _Anim;
	[SerializeField]
	private GameObject _Rank1Obj;
	[SerializeField]
	private GameObject _Rank2Obj;
	[SerializeField]
	private GameObject _Rank3Obj;
	[SerializeField]
	private GameObject _Rank4Obj;
	[SerializeField]
	private GameObject _PetitLankObj;
	[SerializeField]
	private GameObject _TotalLankObj;

	/// <summary>
	/// Each count-up tween lasts half of this time, and each stage waits it twice: once for the
	/// count and once for the small rank animation.
	/// </summary>
	[SerializeField]
	private float _TransitionTime;

	/// <summary>
	/// These values and ranks are read by RankingRoutine, so they must be set before StartRanking;
	/// a rank outside 1 to 4 shows no rank object.
	/// </summary>
	public int _damage;
	public int _damageRank;
	public int _firstAtkCnt;
	public int _firstAtkRank;
	public int _supportCnt;
	public int _supportRank;
	public int _totalRank;

	private Coroutine _RankingRoutine;

	private void Awake()
	{
		_ResultCountLbl.gameObject.SetActive (false);
		_RankTitleLbl.gameObject.SetActive (false);
		_PetitLankObj.SetActive (false);
		_TotalLankObj.SetActive (false);

		this.gameObject.SetActive (false);//寝てます
	}

	public void StartRanking()
	{
		this.gameObject.SetActive (true);//起きた。。眠い
		_RankingRoutine = this.StartCoroutine (RankingRoutine ());
	}

	private IEnumerator RankingRoutine()
	{
		SetPetitLankObjActive (true);
		SwitchRankObj (_damageRank);
		SetPetitLankObjActive (false);
		_RankTitleLbl.gameObject.SetActive (true);
		_RankTitleLbl.text = "総ダメージ";
		_ResultCountLbl.gameObject.SetActive (true);

		// Counts the label up from 0 to _damage over half the transition time. For example, with
		// _TransitionTime 2 and _damage 500, the label reaches 500 after 1 second, and the routine
		// then waits 2 seconds.
		LeanTween.value (this.gameObject, (float n)=>
			{
				_ResultCountLbl.text = ((int)n).ToString();
			}
		,0,_damage,_TransitionTime/2);
		yield return new WaitForSeconds (_TransitionTime);
		_ResultCountLbl.gameObject.SetActive (false);
		SetPetitLankObjActive (true);
		yield return new WaitForSeconds (_TransitionTime);

		_Anim.enabled = false;
		SwitchRankObj (_firstAtkRank);
		SetPetitLankObjActive (false);
		_RankTitleLbl.text = "ファーストアタック";
		_ResultCountLbl.gameObject.SetActive (true);

		LeanTween.value (this.gameObject, (float n)=>
			{
				_ResultCountLbl.text = ((int)n).ToString();
			}
		,0,_firstAtkCnt,_TransitionTime/2);
		yield return new WaitForSeconds (_TransitionTime);
		_ResultCountLbl.gameObject.SetActive (false);
		SetPetitLankObjActive (true);
		yield return new WaitForSeconds (_TransitionTime);


		SwitchRankObj (_supportRank);
		SetPetitLankObjActive (false);
		_RankTitleLbl.text = "サポート";
		_ResultCountLbl.gameObject.SetActive (true);

		LeanTween.value (this.gameObject, (float n)=>
			{
				_ResultCountLbl.text = ((int)n).ToString();
			}
		,0,_supportCnt,_TransitionTime/2);

		yield return new WaitForSeconds (_TransitionTime);

		_ResultCountLbl.gameObject.SetActive (false);
		SetPetitLankObjActive (true);
		yield return new WaitForSeconds (_TransitionTime);

		_ResultCountLbl.gameObject.SetActive (false);
		_RankTitleLbl.gameObject.SetActive (false);
		_PetitLankObj.SetActive (false);
		_TotalLankObj.SetActive (true);


		// The flag is shared through BattleResultRanking.instance, so the sound plays once even if
		// Skip also runs.
		if (!BattleResultRanking.instance.rankingPartsTotalLankFlag) {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE (
				1,
				18,
				0.0f,
				false,
				-1,
				0.05f
			);
			BattleResultRanking.instance.rankingPartsTotalLankFlag = true;
		}

		_Anim.enabled = true;
		_Anim.Play ("TotalLank_" + _totalRank.ToString ());
	}

	public void Skip()
	{
		if (_RankingRoutine != null) {
			this.StopCoroutine (_RankingRoutine);
			_RankingRoutine = null;
		}

		// An active total rank object means the final state is already on screen, so nothing more
		// is done.
		if (!_TotalLankObj.activeSelf) {
			if (!BattleResultRanking.instance.rankingPartsTotalLankFlag) {
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE (
					1,
					18,
					0.0f,
					false,
					-1,
					0.05f
				);
				BattleResultRanking.instance.rankingPartsTotalLankFlag = true;
			}
			_ResultCountLbl.gameObject.SetActive (false);
			_RankTitleLbl.gameObject.SetActive (false);
			_PetitLankObj.SetActive (false);
			_TotalLankObj.SetActive (true);

			_Anim.enabled = true;
			_Anim.Play ("TotalLank_" + _totalRank.ToString ());
		}

	}


	private void SetPetitLankObjActive(bool active)
	{
		// The Animator is enabled only while the small rank object is shown, and "PetitLank_In" is
		// played in both cases.
		_Anim.enabled = active;
		_PetitLankObj.SetActive (active);
		_Anim.Play ("PetitLank_In");
	}

	 
	/// <summary>
	/// Turns every rank object off, then turns on the one for this rank.
	/// </summary>
	private void SwitchRankObj(int rank)
	{
		_Rank1Obj.SetActive(false);
		_Rank2Obj.SetActive(false);
		_Rank3Obj.SetActive(false);
		_Rank4Obj.SetActive(false);
		switch (rank) 
		{
			case 1:
				_Rank1Obj.SetActive(true);
			break;
			case 2:
				_Rank2Obj.SetActive(true);
			break;
			case 3:
				_Rank3Obj.SetActive(true);
			break;
			case 4:
				_Rank4Obj.SetActive(true);
			break;
		}
	}


}
