/*
 * Tracks remote players and keeps, for each sex, a list of the ones nearest the local player, up
 * to a set count. AddPlayer and RemovePlayer keep a list and a dictionary of distance records in
 * step. Each update recomputes distances, sorts nearest first, refreshes both lists and notifies
 * the seeds that entered or left. CheckVisible and ShowMessage read those lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisiblePlayerList : SingletonExecInEditNoLateUpdate<VisiblePlayerList> {
	[System.Serializable]
	public class PlayerDist {
		public PlayerSeed _PlayerSeed;
		public float _Dist = 0;
	}

	static System.Predicate<PlayerDist> dor;
	List<PlayerDist> _PlayerDistList = new List<PlayerDist> ();
	/// <summary>
	/// Holds the same records as the list, so add and remove can find a record without scanning.
	/// </summary>
	Dictionary<PlayerSeed, PlayerDist> _PlayerDistDic = new Dictionary<PlayerSeed, PlayerDist> ();
	public int _ShowCntMan = 16;
	public int _ShowCntWoman = 16;

	public List<PlayerSeed> _VisibleManList = new List<PlayerSeed>();
	public List<PlayerSeed> _VisibleWomanList = new List<PlayerSeed>();
	public List<PlayerSeed> _PlayerSeedAddList = new List<PlayerSeed>();
	public List<PlayerSeed> _PlayerSeedRemoveList = new List<PlayerSeed>();

	protected override void AwakeRun ()
	{
		base.AwakeRun ();
		// Both caps read the same stored key, which defaults to 5.
		_ShowCntMan = PlayerPrefs.GetInt ("PERSON_VALUE", 5);
		_ShowCntWoman = PlayerPrefs.GetInt ("PERSON_VALUE", 5);
	}

	public void SetShowPlayerCount(int count)
	{
		_ShowCntMan = count;
		_ShowCntWoman = count;
	}

	public void SetDistanceSortedPlayerList(int aMax, bool aMan, ref List<PlayerSeed> aPlayerSeedList)
	{
		_PlayerDistList.RemoveAll (i => i._PlayerSeed == null);
		PlayerSeed ownPlayerSeed = PlayerCharacter.LocalPlayer.seed;
		foreach (PlayerDist p in _PlayerDistList)
		{
			PlayerSeed seed = p._PlayerSeed;
			Vector3 ownPos = ownPlayerSeed.transform.position;
			Vector3 seedPos = seed.transform.position;
			// Z is zeroed so distance is measured in the XY plane only.
			ownPos.z = 0;
			seedPos.z = 0;
			float dist = Vector3.Distance(ownPos, seedPos);
			p._Dist = dist;
		}
		_PlayerDistList.Sort (Compare);

		// When the local player is of the sex being listed, one slot is kept for them, so aMax 16
		// lets 15 remote players in.
		if(PlayerCharacter.LocalPlayer.isMan == aMan)
		{
			aMax--;
		}
		_PlayerSeedAddList.Clear ();
		_PlayerSeedRemoveList.Clear ();
		int shownCount = 0;
		for (int i = 0; i < _PlayerDistList.Count; i++)
		{
			PlayerSeed seed = _PlayerDistList[i]._PlayerSeed;
			// Players whose sex is unknown are left as they are in both lists.
			if (seed.isMan != null && seed.isMan==aMan)
			{
				if(shownCount<aMax)
				{
					if (!aPlayerSeedList.Contains (seed))
					{
						aPlayerSeedList.Add (seed);
						_PlayerSeedAddList.Add (seed);
					}
					shownCount++;
				}else
				{
					// Beyond the cap, every farther seed of this sex is removed and queued for
					// OnOutVisibleList, whether or not it was listed.
					aPlayerSeedList.Remove(seed);
					_PlayerSeedRemoveList.Add (seed);
				}
			}
		}

		// Notifications run after the loop, so handlers see the finished list; removals go first,
		// then additions.
		for (int i = 0; i < _PlayerSeedRemoveList.Count; i++)
		{
			_PlayerSeedRemoveList [i].OnOutVisibleList ();
		}
		
		for (int i = 0; i < _PlayerSeedAddList.Count; i++)
		{
			_PlayerSeedAddList [i].OnInVisibleList ();
		}
	}

	int Compare(PlayerDist aA, PlayerDist aB)
	{
		if(aA._Dist == aB._Dist)
		{
			return 0;
		}else if( aA._Dist > aB._Dist )
		{
			return 1;
		}else
		{
			return -1;
		}
	}

	public static void AddPlayer(PlayerSeed aPlayerSeed)
	{
		// Skips the locally owned player and seeds already registered, so each remote seed has one
		// record.
		if (instance && !aPlayerSeed._PhotonView.isMine && !instance._PlayerDistDic.ContainsKey (aPlayerSeed))
		{
			PlayerDist taget = new PlayerDist ();
			taget._PlayerSeed = aPlayerSeed;
			taget._Dist = 0;
			instance._PlayerDistList.Add (taget);
			instance._PlayerDistDic.Add (aPlayerSeed, taget);
		}
	}

	public static void RemovePlayer(PlayerSeed aPlayerSeed)
	{
		if (instance && !aPlayerSeed._PhotonView.isMine && instance._PlayerDistDic.ContainsKey (aPlayerSeed))
		{
			PlayerDist target = instance._PlayerDistDic [aPlayerSeed];
			instance._PlayerDistList.Remove (target);
			instance._PlayerDistDic.Remove (aPlayerSeed);
		}
	}
	
	protected override void UpdateRun()
	{
		// Waits until the local player exists and its position is set, since all distances are
		// measured from it.
		if (PlayerCharacter.LocalPlayer && PlayerCharacter.LocalPlayer.seed._PositionSet)
		{
			SetDistanceSortedPlayerList (_ShowCntMan, true, ref _VisibleManList);
			SetDistanceSortedPlayerList (_ShowCntWoman, false, ref _VisibleWomanList);
		}
	}
	
	public bool CheckVisible(PlayerSeed aPlayerSeed)
	{
		if (aPlayerSeed.isMan == null)
		{
			return false;
		}
		if(aPlayerSeed.isMan.Value)
		{
			return _VisibleManList.Contains(aPlayerSeed);
		}else
		{
			return _VisibleWomanList.Contains(aPlayerSeed);
		}
	}

	public static void ShowMessage(int userid, string msg, Color color)
	{
		if (instance == null) {
			return;
		}
		// Searches men, then women; the first visible seed with that user id shows the text, and
		// players outside the lists show nothing.
		foreach (PlayerSeed data in instance._VisibleManList) {
			if (data != null && data._Player != null && data._Player._UserId == userid ) {
				if (UserDataManagerBase.t_user.id == userid ) {
					data._Player.ShowChatText(msg, color, true);
				} else {
					data._Player.ShowChatText(msg, color, false);
				}
				return;
			}
		}
		foreach (PlayerSeed data in instance._VisibleWomanList) {
			if (data != null && data._Player != null && data._Player._UserId == userid ) {
				if (UserDataManagerBase.t_user.id == userid ) {
					data._Player.ShowChatText(msg, color, true);
				} else {
					data._Player.ShowChatText(msg, color, false);
				}
				return;
			}
		}
	}
}
