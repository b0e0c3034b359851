#if _DEBUGLOG
#define _DEBUGLOGFATAL
#endif //_DEBUGLOG

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

public class BattleResultRanking : LordaVik
{
	public static BattleResultRanking instance;

	//ランキングパーツ一つずつtotal１位かどうかのフラグ
	public bool rankingPartsTotalLankFlag;

	[SerializeField] private BattleResultRankingPart[] RankingParts;
	
	public Dictionary<PlayerCharacter,int> _DamageScore;
	public Dictionary<PlayerCharacter,int> _FirstAtkScore;
	public Dictionary<PlayerCharacter,int> _HelpScore;
	
	private Dictionary<PlayerCharacter,BattleResultRankingPart> _playerScores = new Dictionary<PlayerCharacter,BattleResultRankingPart>();

	private int _syncedCnt;
	
	private void Awake()
	{
		instance = this;

		rankingPartsTotalLankFlag = false;
	}
	
	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void RegisterPlayer(PlayerCharacter player, int panelIndex)
	{
		if (_playerScores.ContainsKey(player)) 
		{
			Debug.LogError("the player already registered.");
			return;
		}

		BattleResultRankingPart panel = RankingParts[panelIndex];
		_playerScores.Add(player, panel);
	}

	public void UnregisterPlayer(PlayerCharacter player)
	{
		if (!_playerScores.ContainsKey(player)) return;

		_playerScores.Remove(player);

		//プレイヤーが抜けたらUIも消しとく。
		RankingParts[player.playerNumber - 1].gameObject.SetActive(false);
	}

	public void AddDamageNum(PlayerCharacter player, EnemyCharacter enemy, int damage)
	{
		if (!_playerScores.ContainsKey(player)) return;

		int realDamage = damage;

		if(enemy._LastReceivedDamage.prev_hp < damage)
		{
			realDamage = (int)enemy._LastReceivedDamage.prev_hp;
		}

		_playerScores[player]._damage += realDamage;
	}

	public void CountFirstAtk(PlayerCharacter player,int addition=1)
	{
		if (!_playerScores.ContainsKey(player)) return;

		_playerScores[player]._firstAtkCnt += addition;
	}

	public void CountSupportScore(PlayerCharacter player,int addition=1)
	{
		if (!_playerScores.ContainsKey(player)) return;

		_playerScores[player]._supportCnt += addition;
	}

	//リザルトランキング情報を同期
	public void CallOnSyncBattleResultRankingData()
	{
		PlayerCharacter lp = PlayerCharacter.LocalPlayer;

		if (!_playerScores.ContainsKey(lp)) return;

		BattleResultRankingPart playerBattleStatus = _playerScores[lp];

		lp.photonView.RPC(
			"OnSyncBattleResultRankingData",
			PhotonTargets.Others,
			new object[]{
				playerBattleStatus._damage,
				playerBattleStatus._firstAtkCnt,
				playerBattleStatus._supportCnt
			}
		);

		_syncedCnt++;
	}


	public void SetPlayerScores(PlayerCharacter player, int damage, int firstAtkCnt, int supportCnt)
	{
		if (!_playerScores.ContainsKey(player)) return;

		_playerScores[player]._damage = damage;
		_playerScores[player]._firstAtkCnt = firstAtkCnt;
		_playerScores[player]._supportCnt = supportCnt;

		_syncedCnt++;
	}

	/// <summary>
	/// それぞれの順位を計算します。
	/// </summary>
	private void CalcRanking()
	{
		List<PlayerCharacter> players = BattleCharacterList.players;
		List<KeyValuePair<PlayerCharacter, BattleResultRankingPart>> menbers = new List<KeyValuePair<PlayerCharacter, BattleResultRankingPart>>();

		foreach (KeyValuePair<PlayerCharacter, BattleResultRankingPart> pair in _playerScores)
		{
			menbers.Add(pair);
		}

		/*
		 * 与ダメージ
		 */
		Dictionary<PlayerCharacter, int> powerScore = new Dictionary<PlayerCharacter, int>();

		foreach (KeyValuePair<PlayerCharacter, BattleResultRankingPart> pair in menbers)
		{
			PlayerCharacter p = pair.Key;
			BattleResultRankingPart ps = pair.Value;

			if (players.ContainsTarget(p))
			{
				powerScore.Add(p , ps._damage);
			}
			else
			{
				_playerScores.Remove(p);
			}
		}

		IEnumerable<PlayerCharacter> keyLest = powerScore.OrderByNumDescending(p => p.Value).Select(p => p.Key);

		PlayerCharacter beforePlayer = null;
		int rank = 0;

		foreach (PlayerCharacter p in keyLest)
		{
			if (0 < rank && powerScore[beforePlayer] == powerScore[p])
			{
				_playerScores[p]._damageRank = _playerScores[beforePlayer]._damageRank;
			}
			else
			{
				_playerScores[p]._damageRank = rank + 1;
			}

			beforePlayer = p;
			rank++;
		}
		
		powerScore.Clear();

		/*
		 * 先制回数
		 */
		foreach (KeyValuePair<PlayerCharacter, BattleResultRankingPart> pair in _playerScores)
		{
			PlayerCharacter p = pair.Key;
			BattleResultRankingPart ps = pair.Value;

			powerScore.Add(p, ps._firstAtkCnt);
		}

		keyLest = powerScore.OrderByNumDescending(p => p.Value).Select(p => p.Key);

		rank = 0;

		foreach (PlayerCharacter p in keyLest)
		{
			if (0 < rank && powerScore[beforePlayer] == powerScore[p])
			{
				_playerScores[p]._firstAtkRank = _playerScores[beforePlayer]._firstAtkRank;
			}
			else
			{
				_playerScores[p]._firstAtkRank = rank + 1;
			}

			beforePlayer = p;
			rank++;
		}

		powerScore.Clear();

		/*
		 * サポート回数
		 */
		foreach (KeyValuePair<PlayerCharacter, BattleResultRankingPart> pair in _playerScores)
		{
			PlayerCharacter p = pair.Key;
			BattleResultRankingPart ps = pair.Value;

			powerScore.Add(p, ps._supportCnt);
		}

		keyLest = powerScore.OrderByNumDescending(p => p.Value).Select(p => p.Key);

		rank = 0;

		foreach (PlayerCharacter p in keyLest)
		{
			if (0 < rank && powerScore[beforePlayer] == powerScore[p])
			{
				_playerScores[p]._supportRank = _playerScores[beforePlayer]._supportRank;
			}
			else
			{
				_playerScores[p]._supportRank = rank + 1;
			}

			beforePlayer = p;
			rank++;
		}

		powerScore.Clear();

		/*
		 * 総合ランキング
		 */
		foreach (KeyValuePair<PlayerCharacter, BattleResultRankingPart> pair in _playerScores)
		{
			PlayerCharacter p = pair.Key;
			BattleResultRankingPart ps = pair.Value;

			int i = ps._damageRank + ps._firstAtkRank + ps._supportRank;
			powerScore.Add(p, i);
		}

		keyLest = powerScore.OrderByNum(p => p.Value).Select(p => p.Key);

		rank = 0;

		foreach (PlayerCharacter p in keyLest)
		{
			if (0 < rank && powerScore[beforePlayer] == powerScore[p])
			{
				_playerScores[p]._totalRank = _playerScores[beforePlayer]._totalRank;
			}
			else
			{
				_playerScores[p]._totalRank = rank + 1;
			}
			
			beforePlayer = p;
			rank++;
		}

	}

	public void StartRanking()
	{
		//全員分の情報が行き渡っていたらランキング開始。又は集計時間が過ぎたら集計切って強制ランキング開始で
		Observable.Interval(TimeSpan.FromSeconds(1))
				.Select(sec => sec >= 3)
				.Merge(BattleCharacterList.players.ObserveEveryValueChanged(list =>
							list.Count == _syncedCnt))
				.Where(flag => flag)
				.First()
				.Subscribe(_ => 
				{
					StartRankingAnim();
				})
				.AddTo(gameObject);//1回で入ったらもう監視を切る
	}

	private void StartRankingAnim()
	{
		CalcRanking();

		//下の小さいHPバーを消していく
		foreach(var player in SingletonMonoBehaviour<PanelBattleContoroller>.instance.battlePlayerUI)
		{
			player.DeactivateBottomArea();
		}

		foreach (KeyValuePair<PlayerCharacter, BattleResultRankingPart> pair in _playerScores)
		{
			pair.Value.StartRanking();
		}
	}

	public void SkipRanking()
	{
		foreach (KeyValuePair<PlayerCharacter, BattleResultRankingPart> pair in _playerScores)
		{
			pair.Value.Skip();
		}
	}
	
	public void HideRanking()
	{
		for (int i = 0; i < RankingParts.Length; i++)
		{
			var rankingPart = RankingParts[i];
			if (rankingPart.gameObject.activeSelf)
			{
				rankingPart.gameObject.SetActive(false);
			}
		}
	}

}
