/*
 * Keeps a single shared registry of the battle's bosses, active enemies, enemies, players and
 * player seeds, and static accessors read these lists through the singleton instance. Player seeds
 * are kept sorted by their PhotonView ownerId each time one is added or removed, and then
 * UpdatePlayerId gives each seed its _PlayerNumber. In a non-tutorial battle scene a joining seed
 * takes the lowest free number from 1 to 4 and keeps it while others leave. Elsewhere every seed
 * is renumbered 1..n by its sorted position. The lookup methods search players, then active
 * enemies, then bosses, and return the first match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class BattleCharacterList : SingletonMonoBehaviour<BattleCharacterList> 
{
	public List<BossCharacter> _bossenemies = new List<BossCharacter>();
	public List<EnemyCharacter> _activeEnemies = new List<EnemyCharacter>();
	public List<EnemyCharacter> _enemies = new List<EnemyCharacter>();
	public List<PlayerCharacter> _players = new List<PlayerCharacter>(); 
	public static int myPlayerNumber = 0;
	/// <summary>
	/// Pool of player numbers handed out in battle; it holds four values, so at most four seeds can
	/// hold a number at once.
	/// </summary>
	private static readonly List<int> playerNumDiffItems = new List<int>() { 1, 2, 3, 4 };
	private List<PlayerSeed> _PlayerSeedList = new List<PlayerSeed>();


	/// <summary>
	/// Records the number each seed holds in battle; an entry is removed only when its seed leaves
	/// or turns out to have no working player.
	/// </summary>
	private Dictionary<PlayerSeed, int> _battlePlayerOrderNumDic = new Dictionary<PlayerSeed, int>();

	/// <summary>
	/// Unlike enemies, players and playerSeeds, this accessor and activeEnemies read the instance
	/// with no null check, so the singleton must exist when they are used.
	/// </summary>
	public static List<BossCharacter> bossenemies {
		get { return SingletonMonoBehaviour<BattleCharacterList>.instance._bossenemies; }
	}

	public static List<EnemyCharacter> activeEnemies {
		get { return SingletonMonoBehaviour<BattleCharacterList>.instance._activeEnemies; }
	}

	public static List<EnemyCharacter> enemies {
		get { return SingletonMonoBehaviour<BattleCharacterList>.instance != null ? SingletonMonoBehaviour<BattleCharacterList>.instance._enemies : null; }
	}

	public static List<PlayerCharacter> players {
		get { return SingletonMonoBehaviour<BattleCharacterList>.instance != null ? SingletonMonoBehaviour<BattleCharacterList>.instance._players : null; }
	}

	public static List<PlayerSeed> playerSeeds {
		get { return SingletonMonoBehaviour<BattleCharacterList>.instance != null ? SingletonMonoBehaviour<BattleCharacterList>.instance._PlayerSeedList : null; }
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public  void Add(PlayerSeed aPlayerSeed)
	{
		_PlayerSeedList.Add(aPlayerSeed);
		// Sorts ascending by ownerId with a subtraction comparer, e.g. owners 3,1,2 become 1,2,3.
		_PlayerSeedList.Sort((PlayerSeed a, PlayerSeed b) =>
		{
		    return a._PhotonView.ownerId - b._PhotonView.ownerId;
		});
		// Runs after the sort because the non-battle branch numbers seeds by their list position.
		UpdatePlayerId(aPlayerSeed, true);
	}

	/// <summary>
	/// Does nothing when no instance exists.
	/// </summary>
	public static void Remove(PlayerSeed aPlayerSeed)
	{
		if (SingletonMonoBehaviour<BattleCharacterList>.instance)
		{
			SingletonMonoBehaviour<BattleCharacterList>.instance.RemoveImpl(aPlayerSeed);
		}
	}

	private void RemoveImpl(PlayerSeed aPlayerSeed)
	{
		_PlayerSeedList.Remove(aPlayerSeed);
			_PlayerSeedList.Sort((PlayerSeed a, PlayerSeed b) => { return a._PhotonView.ownerId - b._PhotonView.ownerId; });
			UpdatePlayerId(aPlayerSeed, false);
	}

	private void UpdatePlayerId(PlayerSeed seed, bool isJoin)
	{
        //バトルではいなくなると穴あきの数に振りなおししてはいけない
		if (SceneManager._isBattleScene && !SceneManager._isTutorialScene)
        {
			if (isJoin) 
			{
				if (_battlePlayerOrderNumDic.ContainsKey(seed))
				{
					//すでにdicにある
					Debug.LogError("already registered in _battlePlayerOrderNumArr.");
				}
				else
				{
					// Free numbers are the pool minus those in use, e.g. in use {1,3} gives {2,4}.
					var diffList = playerNumDiffItems.Except(_battlePlayerOrderNumDic.Select(p => p.Value)).ToList();
					if (diffList.Count == 0)
					{
						Debug.LogError("there is no usable PlayerNumber. : " + CollectionUtils.ToJson(_battlePlayerOrderNumDic.Select(p => p.Value).ToList()));
						// Iterates a copy because entries are removed from the dictionary inside
						// the loop.
						var tempDic = _battlePlayerOrderNumDic.ToDictionary(p => p.Key, p => p.Value);
						foreach (var item in tempDic)
						{
							var key = item.Key;
							var i = item.Value;
							// A seed that is null, or whose player is missing, inactive or
							// disabled, gives its number back to the free list.
							if (key == null || key._Player == null || key._Player.isActiveAndEnabled == false || key._Player.enabled == false)
							{
								//存在するPlayerSeedなのに、Playerが存在していない、キャラクターがBattleに参加できていない事になるのでDICとリストから削除
								Debug.LogError("not working seed : " + (key == null ? "null" : key.playerName) + " : i : " + i);
								_battlePlayerOrderNumDic.Remove(key);
								diffList.Add(i);
							}
						}
					}

                    //diffListが空だった時はエラー処理
                    if (diffList.Count != 0)
                    {
                        // Lowest free number wins, so with {2,4} free the new seed gets 2.
                        int minValue = diffList.Min();
                        seed._PlayerNumber = minValue;

                        _battlePlayerOrderNumDic.Add(seed, minValue);
                    }
                    else
                    {
                        Debug.LogError("diffListが空だった");
                    }
				}
			} 
			else 
			{
				// Leaving frees the number without renumbering the others, so numbers can have
				// gaps, e.g. 1 and 3.
				_battlePlayerOrderNumDic.Remove(seed);
			}			
        }
        else
        {
            // Outside battle, or in the tutorial, numbers are contiguous by ownerId order: the
            // first seed gets 1.
            for (int i = 0; i < _PlayerSeedList.Count; i++)
                _PlayerSeedList[i]._PlayerNumber = i + 1;
        }
	}

	/// <summary>
	/// Returns null when no player, active enemy or boss has this view ID.
	/// </summary>
	public static BattleCharacter GetCharacterByViewId(int viewId)
	{
		for (int i = 0; i < players.Count; i++)
		{
			PlayerCharacter chara = players[i];
			if (viewId == chara.photonView.viewID) { return chara; }
		}
		for (int i = 0; i < activeEnemies.Count; i++)
		{
			EnemyCharacter chara = activeEnemies[i];
			if (viewId == chara.photonView.viewID) { return chara; }
		}
		for (int i = 0; i < bossenemies.Count; i++)
		{
			BossCharacter chara = bossenemies[i];
			if (viewId == chara.photonView.viewID) { return chara; }
		}
		return null;
	}

	/// <summary>
	/// Compares against the GameObject instance ID as a string, the same key format BossCharacter
	/// uses for its hate table.
	/// </summary>
	public static BattleCharacter GetCharacterByObjectId(String Id) 
	{
		foreach(PlayerCharacter chara in players)	{ if(Id == chara.gameObject.GetInstanceID().ToString())	{	return chara;	} }
		foreach(EnemyCharacter chara in activeEnemies) {  if(Id == chara.gameObject.GetInstanceID().ToString())	{	return chara;	} } 
		foreach(BossCharacter chara in bossenemies) {  if(Id == chara.gameObject.GetInstanceID().ToString())	{	return chara;	} } 
		return null;
	}
}
