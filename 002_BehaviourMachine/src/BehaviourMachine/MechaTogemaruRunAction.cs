/*
 * Adds a timed guard to the Togemaru run behaviour. Start registers a defence multiplier for this
 * node in the battle character's multiplier dictionary and sets the guard flag. It also subscribes
 * to the enemy's guard-hit event and to every guard point's attack-hit event. Each Update runs
 * GuardActionUpdate before the base run logic, which sends the guard-break event once the guard
 * flag has been cleared. OnDisable reverses the registration and the subscriptions, and hits can
 * roll for a counter event or a forced attack.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/")]
	public class MechaTogemaruRunAction : TogemaruRunAction
	{
		//ガード時間、ガードでダメージを受ける間隔、表示エフェクト時間	投げつけ反撃の発生値
		public float _guardTime = 5.0f, _defenceAddMulti = 8f, _effectTime = 0.5f, _counterIntervalTime = 0.5f; 
		private bool onDisabled = false;
		private float _guardTimer;
		public EnemyBodyGroup[] guardPointList;
		public GameObject _guardEffect; //ガードエフェクトオブジェクト
		public bool _effectDmgOnly;	// ガードダメージ時のみ表示か
		private float spentTime;
		private bool _showEffect;       // 独自のやつ
		public bool _counter;		// カウンターのオンオフ
		public FsmEvent _counterEvent;		// 実行するイベントの名前
		public int _counterPercentage;		// イベント実行確率
		public FsmEvent _guardBreakEvent;		// 実行するイベントの名前
		public int _forceAtkPercentage;		// 攻撃確定確率

		private DeactiveTimer effectTimer;

		//constructor
		public MechaTogemaruRunAction() : base() { }

		public override void Awake()
		{
			base.Awake();
			// In damage-only mode, a DeactiveTimer on the effect hides it after _effectTime. The
			// timer is added when the effect object has none.
			if(this._effectDmgOnly && effectTimer == null)
			{
				effectTimer = this._guardEffect.GetComponent<DeactiveTimer>();
				if(effectTimer == null)
					effectTimer = this._guardEffect.AddComponent<DeactiveTimer>();
				effectTimer.duration = this._effectTime;
			}
		}

		//アクティベートされる度実行
		public override void Start()
		{
			BattleParam add_def = BattleParam.zero;
			add_def.def = this._defenceAddMulti;
			add_def.spell_def = this._defenceAddMulti;

			// The node itself is the dictionary key. A second Start without an OnDisable in
			// between returns here, before the guard flag is set and before the events are
			// subscribed.
			if (battleChara._BattleParamMulDic.ContainsKey(this))
				return;

			this.battleChara._isGuard = true;	//ガードフラグをぶっこむ

			battleChara._BattleParamMulDic.Add(this, add_def);

			// The character's parameters are recalculated right after the multiplier is added, so
			// the extra defence takes effect immediately.
			battleChara.UpdateBattleParam();
			this._guardTimer = 0;
			//エフェクト表示(自衛ガード時)
			if(_guardEffect != null && !this._effectDmgOnly)
				this._guardEffect.SetActive(true);

			this._showEffect = false;
			this.spentTime = 0f;
			this.onDisabled = false;

			
			enemy.guardHitEffectEvent += this.OnShowHitEffect;
			for(int i=0;this.guardPointList != null && i < this.guardPointList.Length;++i)
			{
				guardPointList[i].OnAtkHitAction += OnAtkHit;
			}
		}
		void OnShowHitEffect()
		{
			// ガードヒット音
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(4, 31);

			if(_effectDmgOnly)
			{
				//計測進行中に表示する場合は計測を一旦終了させてエフェクトを再び表示させる
				if (this._guardEffect.activeSelf)
				{
					this._guardEffect.SetActive(false);
					this.spentTime = 0f;
				}
				this._showEffect = true;
				this._guardEffect.SetActive(true);
				this.effectTimer.SpentTime = 0f;
			}
		}

		void OnAtkHit()
		{
			// Random.Range(1,100) on ints yields 1 to 99, so _counterPercentage 50 fires on 50 of
			// 99 rolls. The forced attack is rolled only when no counter fired, and it draws from
			// 0 to 99, so 30 fires on 30 of 100.
			if(this._counter && this._counterPercentage >= Random.Range(1,100))
			{
				tree.SendEvent(this._counterEvent.id);
			}
			else if(this.isEnemy && this._forceAtkPercentage > Random.Range(0,100))
			{
				enemy._forceAtk = true;
			}
		}

		//update and return Status
		public override Status Update()
		{
			this.GuardActionUpdate();
			return base.Update();
		}

		public void GuardActionUpdate()
		{
			if (onDisabled)
				return;

			//RunActionのupdateを通した後にガードボリュームがない場合は止める
			if(!battleChara._isGuard)
			{
				tree.SendEvent(this._guardBreakEvent.id);
				return;
			}

			if (!PhotonNetwork.isMasterClient)
				return;

			// The timer stops growing once it passes _guardTime.
			if (_guardTimer > this._guardTime)
			{
				return;
			}
			this._guardTimer += Time.deltaTime;

			if(this._showEffect && !this._effectDmgOnly)
			{
				this.spentTime += Time.deltaTime;
				if(spentTime > this._effectTime)
				{
					this._guardEffect.SetActive(false);
					this._showEffect = false;
					this.spentTime = 0f;
				}
			}
			return;
		}

		//デアクティベートされる度実行
		public override void OnDisable()
		{
			// Clears the guard and counter flags, removes this node's multiplier and recalculates,
			// so the character's parameters no longer include the guard bonus.
			battleChara._isGuard = false;
			battleChara._counterFlag = false;	//カウンターフラグをへし折る
			battleChara._BattleParamMulDic.Remove(this);
			battleChara.UpdateBattleParam();
			if(_guardEffect != null && !this._effectDmgOnly)
				this._guardEffect.SetActive(false);

			enemy.guardHitEffectEvent -= this.OnShowHitEffect;
			for(int i=0;this.guardPointList != null && i < this.guardPointList.Length;++i)
			{
				guardPointList[i].OnAtkHitAction -= OnAtkHit;
			}
		}
	}
}
