/*
 * Runs the battle HUD: one UI slot per player, the boss HP label, and the coin and drop counters.
 * Awake numbers the slots from 1 and hides them. RegisterPlayer waits until the player has a
 * number, then shows the matching slot, and for the local player links the world-space HP bar to
 * the skeleton. A coroutine refreshes the boss HP label each frame until the boss dies.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelBattleContoroller : SingletonMonoBehaviour<PanelBattleContoroller>
{
	protected override void Awake()
	{
		base.Awake();
		if (this.coinCountLabel != null)
		{
			this.coinCountLabel.text = "0";
		}
		if (this.dropCountLabel != null)
		{
			this.dropCountLabel.text = "0";
		}
		for (int i = 0; i < this.battlePlayerUI.Length; i++)
		{
			// Order numbers are 1-based, so slot index i serves playerNumber i + 1.
			this.battlePlayerUI[i]._orderNum = i + 1;
			this.battlePlayerUI[i].gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		PanelBattleContoroller.CHAT_END_FLAG = true;
		this.bossHpLabel.gameObject.SetActive(false);
		// Start needs _PlayerHPBar to carry LinkUIToWorld and a first child with SwitcherRoot.
		this.linktoWorld = this._PlayerHPBar.GetComponent<LinkUIToWorld>();
		this.hpSwitcherRoot = this._PlayerHPBar.transform.GetChild(0).GetComponent<SwitcherRoot>();
	}

	public void RegisterPlayer(PlayerCharacter player)
	{
		base.StartCoroutine(this.RegisterPlayerRoutine(player));
	}

	private System.Collections.IEnumerator RegisterPlayerRoutine(PlayerCharacter player)
	{
		// playerNumber is still zero or less until it is assigned, so the coroutine waits one
		// frame at a time.
		while (player.playerNumber <= 0)
		{
			yield return null;
		}
		int i = 0;
		while (i < this.battlePlayerUI.Length)
		{
			BattlePlayerUI battlePlayerUI = this.battlePlayerUI[i];
			if (player.playerNumber == i + 1)
			{
				battlePlayerUI.gameObject.SetActive(true);
				battlePlayerUI.RegisterPlayer(player);
				if (player == PlayerCharacter.LocalPlayer)
				{
					// This stores the 0-based slot index, so player number 2 gives 1.
					BattleCharacterList.myPlayerNumber = i;
					// The HP bar can only follow the skeleton once it exists, so the coroutine
					// waits for it.
					while (player._skeleton == null)
					{
						yield return null;
					}
					this.linktoWorld._TraLinkWorldTarget = player._skeleton.transform;
				}
				if (!SceneManager._isTutorialScene)
				{
					BattleResultRanking.instance.RegisterPlayer(player, i);
				}
				// The bar is recoloured only for the own player, only when sprites are configured,
				// and only when its current colour type differs from the player number.
				if (this.HpInnerBarSpList.Count > 0 && player.isMe && (int)this._PlayerHPBar.culHpBarColorType != player.playerNumber)
				{
					this._PlayerHPBar.ChangeHPBarColor(player.playerNumber);
				}
				// If no slot matches, for example when the number exceeds the slot count, nothing
				// is shown.
				break;
			}
			else
			{
				i++;
			}
		}
		yield break;
	}

	public void UnregisterPlayer(PlayerCharacter player)
	{
		for (int i = 0; i < this.battlePlayerUI.Length; i++)
		{
			BattlePlayerUI battlePlayerUI = this.battlePlayerUI[i];
			// Only the first slot holding this player is hidden.
			if (battlePlayerUI._player == player)
			{
				battlePlayerUI.gameObject.SetActive(false);
				break;
			}
		}
	}

	public void SetChat(string chatMessage)
	{
	}

	public void SetFukidasiChat(int playerNumber, string chatMessage)
	{
	}

	private void SetLinkWorldTarget()
	{
		// If several players qualify, the last one in the list becomes the target.
		foreach (PlayerCharacter playerCharacter in BattleCharacterList.instance._players)
		{
			if (playerCharacter.isMe && playerCharacter._skeleton != null)
			{
				this.linktoWorld._TraLinkWorldTarget = playerCharacter._skeleton.transform;
			}
		}
	}

	public void SetBossHp(BossCharacter boss)
	{
		// The wave-enemy record supplies the name shown on the label.
		this.battleEnemy = DatabaseHelper.GetQuestMapBattleWaveEnemy(boss._EnemyMasterId);
		this.bossHpLabel.gameObject.SetActive(true);
		base.StartCoroutine(this.UpdateBossHp(boss));
	}

	private System.Collections.IEnumerator UpdateBossHp(BossCharacter boss)
	{
		bool updateBool = true;
		while (updateBool)
		{
			// The label is updated once more before the death check, so the final HP is shown
			// before it is hidden.
			this.bossHpLabel.SetBossLabel(this.battleEnemy.name, (int)boss._BattleParam.hp, (int)boss._BattleParam.hp_max);
			if (boss._isDead)
			{
				this.bossHpLabel.gameObject.SetActive(false);
				updateBool = false;
			}
			yield return null;
		}
		yield break;
	}

	public void CoinCountUp()
	{
		// Each call adds 100, so the third call shows 300.
		this.coinCountLabel.text = (this.coinCount += 100).ToString();
	}

	public void DropCountUp()
	{
		this.dropCountLabel.text = (this.dropCount += 1).ToString();
	}

	public BattlePlayerUI[] battlePlayerUI;

	public BossHpLabel bossHpLabel;

	public List<Sprite> HpInnerBarSpList = new List<Sprite>();

	public PlayerHPBar _PlayerHPBar;

	private LinkUIToWorld linktoWorld;

	private SwitcherRoot hpSwitcherRoot;

	private List<BossCharacter> monitoringBossEnemies = new List<BossCharacter>();

	private MQuestMapBattleWaveEnemy battleEnemy;

	/// <summary>
	/// Start sets this static flag to true.
	/// </summary>
	public static bool CHAT_END_FLAG = true;

	public UILabel coinCountLabel;

	public UILabel dropCountLabel;

	private int coinCount;

	private int dropCount;
}
