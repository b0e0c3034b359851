/*
 * Drives a boss enemy that registers itself in BattleCharacterList's boss list and, on the master
 * client, keeps a hate table keyed by each player's GameObject instance ID string. AddHate raises
 * a player's entry, ResetHate sets it to 0, and RecoveryHate runs on enable and then every
 * _hateWaitTime seconds. RecoveryHate lowers entries by one, but a living player's entry does not
 * fall below 1. SelectTarget sorts the table by descending hate, shows the top four on optional
 * debug labels and targets the highest-ranked player found in BattleCharacterList.players. Showing
 * and hiding the hurt box is handed to the boss's BossEvents component.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ボスエネミーの挙動
/// </summary>
public class BossCharacter : EnemyCharacter
{
	private UILabel		user1;
	private UILabel		user2;
	private UILabel		user3;
	private UILabel		user4;
	
	public BossEvents _BossEvents;
	
	/// <summary>
	/// Seconds between hate decays; _hateTimer counts toward it.
	/// </summary>
	private float _hateWaitTime = 5.0f;
	
	private float _hateTimer;
	private Dictionary<string, int> _hatePlayers = new Dictionary<string, int>();

	// Key: PlayerのObjectID, Int: ヘイト量

	public Dictionary<string, int> GetHatePlayers
	{
		get { return _hatePlayers; }
	}
	
	protected override void BeforeAwakeRun()
	{
		BattleCharacterList.bossenemies.Add(this);
	}

	protected override void BeforeOnDestroyRun()
	{
		BattleCharacterList.bossenemies?.Remove(this);
	}
	
	protected override void AwakeRun()
	{
		base.AwakeRun();
		
		// The debug labels are optional; any label not found stays null and is skipped when hate
		// is shown.
		GameObject user1Obj = GameObject.Find("user1");
		GameObject user2Obj = GameObject.Find("user2");
		GameObject user3Obj = GameObject.Find("user3");
		GameObject user4Obj = GameObject.Find("user4");
		user1 = user1Obj != null ? user1Obj.GetComponent<UILabel>() : null;
		user2 = user2Obj != null ? user2Obj.GetComponent<UILabel>() : null;
		user3 = user3Obj != null ? user3Obj.GetComponent<UILabel>() : null;
		user4 = user4Obj != null ? user4Obj.GetComponent<UILabel>() : null;

		// Sets the boss's wait before retargeting to 7 seconds.
		_targetWaitTime = 7.0f;
	}

	protected override void SetHurtBoxActive(bool active)
	{
		if (active)
		{
			_BossEvents.BodyShow();
		}
		else
		{
			_BossEvents.BodyHide();
		}
	}

	protected override void OnDeathMoment()
	{
		base.OnDeathMoment();
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		
		if (PhotonNetwork.isMasterClient)
		{
			RecoveryHate();
		}

		// Falls back to the inherited FSM events component; it stays null if that component is not
		// a BossEvents.
		if (_BossEvents == null)
		{
			_BossEvents = _BaseFsmEvents as BossEvents;
		}		
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();

		// Only the master client decays hate.
		if (!PhotonNetwork.isMasterClient) return;

		_hateTimer += Time.deltaTime;
		if (_hateTimer > _hateWaitTime)
		{
			// Resets to zero instead of subtracting the interval, so time beyond 5 seconds is
			// dropped.
			_hateTimer = 0.0f;
			RecoveryHate();					
		}
	}

	protected override void OnMotionEnd(string aAnimationName)
	{
		base.OnMotionEnd(aAnimationName);
	
		// Forwards the animation end to the current child state as an ANIMATION_END event.
		currentChildEnabledState.SendEvent((int)FsmEventId.ANIMATION_END);
	}

	/// <summary>
	/// ヘイト値を追加する
	/// </summary>
	public void AddHate(PlayerCharacter player, int hateValue)
	{
		// This key is later parsed back to an int in SelectTarget and matched by
		// GetCharacterByObjectId.
		string Id = player.gameObject.GetInstanceID().ToString();

		if (_hatePlayers.ContainsKey(Id))
		{
			int value = _hatePlayers[Id];
			_hatePlayers[Id] = value + hateValue;	
		}
		else
		{
			_hatePlayers[Id] = hateValue;
		}
	}

	/// <summary>
	/// ヘイト値を回復する
	/// </summary>
	private void RecoveryHate()
	{
		if (_hatePlayers.Count <= 0) return;

		// Reads from a copy so that _hatePlayers can be written inside the loop.
		Dictionary<string, int> tempDic = _hatePlayers.ToDictionary(p => p.Key, p => p.Value); 
		foreach (KeyValuePair<string, int> hatePair in tempDic)
		{
			// Trace: {A:3, B:1, C:0 with C alive} becomes {A:2, B:1, C:1}; a value of 1 matches
			// neither branch and stays.
			if (hatePair.Value > 1)
			{
				_hatePlayers[hatePair.Key] = hatePair.Value - 1;
			}
			if (hatePair.Value <= 0)
			{
				// An entry at 0 or below stays there if its player is missing or dead.
				BattleCharacter chara = BattleCharacterList.GetCharacterByObjectId(hatePair.Key);
				PlayerCharacter playerChara = chara is PlayerCharacter ? chara as PlayerCharacter : null;
				if (playerChara != null && !playerChara._isDead)
				{
					//PlayCharacterは生きているが、ヘイト値が0の場合は
					//戦場にプレイヤーが残っており、尚且つヘイト値が低すぎる間は変更しないようにヘイト値を1に設定し直す
					_hatePlayers[hatePair.Key] = 1;
				}
			}
		}
	}

	/// <summary>
	/// 指定したプレイヤーヘイト値を0にする(Playerが死亡した時に一番ヘイト値の高いプレイヤーをターゲットするために実装)
	/// </summary>
	public void ResetHate(PlayerCharacter player)
	{
		string Id = player.gameObject.GetInstanceID().ToString();
		// If this player is still alive, the next RecoveryHate raises the 0 back to 1.
		_hatePlayers[Id] = 0;
	}

	public override void SelectTarget()
	{ 
		if (_ignoreSelectTarget)
		{
			return;
		}

		//ヘイト値でソートするためにListにしておく
		List<KeyValuePair<string, int>> hateOrder = new List<KeyValuePair<string, int>>(_hatePlayers);

		//一人でもデータが入っていればヘイト値でソート
		if (hateOrder.Count > 0)
		{
			// Descending order; equal values may come out in either order, since List.Sort is not
			// stable.
			hateOrder.Sort(CompareKeyValuePair);

			//ヘイト値を表示(デバッグ用)
			int count = 1;
			
			foreach (KeyValuePair<string, int> strPair in hateOrder)
			{
				// Only the top four entries are written to labels.
				if (count > 4) break;
				switch (count)
				{
				case 1:
					if (user1 == null) break;
					user1.text = "User" + strPair.Key + ": " + strPair.Value.ToString();
					break;
				case 2:
					if (user2 == null) break;
					user2.text = "User" + strPair.Key + ": " + strPair.Value.ToString();
					break;
				case 3:
					if (user3 == null) break;
					user3.text = "User" + strPair.Key + ": " + strPair.Value.ToString();
					break;
				case 4:
					if (user4 == null) break;
					user4.text = "User" + strPair.Key + ": " + strPair.Value.ToString();
					break;
				default: break;
				}
				count++;
			}		
			
			List<PlayerCharacter> sortedPlayers = new List<PlayerCharacter>();
			if (BattleCharacterList.players.Count > 0)
			{
				// This is the registry's own list, not a sorted copy; ranking comes from hateOrder
				// alone.
				sortedPlayers = BattleCharacterList.players;
			}
 
			//ヘイト値の高いプレイヤーをターゲットにする
			bool finded = false;
			for (int i = 0; i < hateOrder.Count; i++)
			{
				if (finded) break;

				// Every key comes from GetInstanceID().ToString(), so it parses back to an int.
				int keyValue = int.Parse(hateOrder[i].Key);
				foreach (PlayerCharacter player in sortedPlayers)
				{
					// Entries whose player is no longer in the list are skipped, and the
					// next-highest hate is tried.
					if (player != null && player.gameObject.GetInstanceID() == keyValue)
					{
						finded = true;
						_target = player.gameObject;
						_targetPlayerChara = player;
						break;
					}
				}
			}
		}

		//プレイヤーがいない場合はリストから適当に指定しておく(InvalidOprationErrorで落ちるのを防ぐ)
		if (_target == null && BattleCharacterList.players.Count > 0)
		{
			// _target is not cleared earlier in this method, so this fallback runs only when no
			// target has ever been set.
			PlayerCharacter playerChara = BattleCharacterList.players[0];
			if (playerChara != null)
			{
				_target = playerChara.gameObject;
				_targetPlayerChara = playerChara.GetComponent<PlayerCharacter>();					
			}
		}
	}

	/// <summary>
	/// For kv1=3 and kv2=5 this returns 2, which places kv2 first.
	/// </summary>
	private int CompareKeyValuePair(KeyValuePair<string, int> kv1, KeyValuePair<string, int> kv2)
	{
		//降順
		return kv2.Value - kv1.Value;
	}

	public override void SetMasterId(int enemy_id)
	{
		base.SetMasterId(enemy_id);
					
		if (TutorialBattleStage.instance == null)
		{
			// The boss HP bar is set only outside the tutorial stage.
			SingletonMonoBehaviour<PanelBattleContoroller>.instance.SetBossHp(this);
		}
	}
	
	protected override bool StunCheck(int randomNumber)
	{
		// The hit threshold grows with each lottery, e.g. with stun_factor 2: 50 hits first, then
		// 100 after one lottery; the factor counts as at least 1.
		if (stunStatus.hitCount >= (25 + 25 * stunStatus.lotteryCount) * Math.Max(1, _mQuestMapBattleWaveEnemy.stun_factor))
		{
			//スタンの発生確率は 0% + 0%* lotteryCount で求める(初期値:0%)
			if (0 + 0 * stunStatus.lotteryCount > randomNumber)
			{
				return true;
			}

			// A reached threshold that gives no stun raises the next threshold.
			stunStatus.lotteryCount++;
		}

		return false;
	}
}
