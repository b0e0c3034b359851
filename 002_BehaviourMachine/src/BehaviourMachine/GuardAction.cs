/*
 * Holds a guard stance while the node is active. Start sets the character's guard flag, registers
 * a defence multiplier under this node and subscribes to hit events, and OnDisable undoes each of
 * these. Update ends the guard with _finishEvent once _guardTime has passed on the master client,
 * or with _guardBreakEvent as soon as something else clears the guard flag. Hits on guard points
 * may send a counter event or force the enemy's next attack.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
[NodeInfo (
	category = "Character/"
	)]
public class GuardAction : CharacterAction
{
	private bool onDisabled;
	public FsmEvent _finishEvent;
	public float _guardTime = 5f;
	private float _guardTimer;
	public float _defenceAddMulti = 8;
	public EnemyBodyGroup[] guardPointList;
	public GameObject _guardEffect;
	public bool _effectDmgOnly;
	public float _effectTime = 0.5f;
	float spentTime;
	bool _showEffect;
	public float _counterIntervalTime = 0.5f;
	public bool _counter;
	public FsmEvent _counterEvent;
	public int _counterPercentage;
	public FsmEvent _guardBreakEvent;
	public int _forceAtkPercentage = 0;
	
	DeactiveTimer effectTimer;
	
	public override void Awake ()
	{
		base.Awake ();
		// With _effectDmgOnly the effect is shown only on hits, so an existing DeactiveTimer is
		// reused, or one is added, to hide it after _effectTime.
		if (_effectDmgOnly && !effectTimer) {
			effectTimer = _guardEffect.GetComponent<DeactiveTimer>();
			if(!effectTimer){
				effectTimer=_guardEffect.AddComponent<DeactiveTimer>();
			}
			effectTimer.duration=_effectTime;
		}
	}
	
	public override void Start ()
	{
		battleChara._isGuard = true;
		
		BattleParam battle_param_mul = BattleParam.zero;
		// Both def and spell_def get the same multiplier. The entry is keyed by this node so
		// OnDisable removes only this one, and UpdateBattleParam follows each change so it takes
		// effect.
		battle_param_mul.def = _defenceAddMulti;
		battle_param_mul.spell_def = _defenceAddMulti;
		battleChara._BattleParamMulDic.Add(this, battle_param_mul);
		battleChara.UpdateBattleParam();
		_guardTimer = 0;
		
		if (_guardEffect != null && !_effectDmgOnly) {
			_guardEffect.gameObject.SetActive (true);
		}
		
		_showEffect = false;
		spentTime = 0;
		
		onDisabled = false;
		
		enemy.guardHitEffectEvent += OnShowHitEffect;
		for (int i = 0; guardPointList != null && i < guardPointList.Length; ++i) {
			guardPointList [i].OnAtkHitAction += OnAtkHit;
		}
	}
	
	void OnShowHitEffect ()
	{
		SoundManager.instance.PlaySE (4,31,0,false,-1,0.05f);
		if (_effectDmgOnly) {
			// Turning an already shown effect off first restarts it, and resetting the timer's
			// SpentTime gives it the full duration again.
			if(_guardEffect.activeSelf){
				_guardEffect.SetActive(false);
				spentTime=0;
			}
			_showEffect = true;
			_guardEffect.SetActive (true);
			effectTimer.SpentTime=0;
		}
	}
	void OnAtkHit ()
	{
		// Integer Range(1,100) yields 1 to 99, so 100 always counters and 0 never does. Failing
		// the counter, Range(0,100) yields 0 to 99, so a _forceAtkPercentage of 30 forces about 30
		// percent of hits.
		if (_counter && _counterPercentage >= UnityEngine.Random.Range (1, 100)) {
			tree.SendEvent (_counterEvent.id);
		} else {
			if (isEnemy && _forceAtkPercentage > UnityEngine.Random.Range (0, 100)) {
				enemy._forceAtk = true;
			}
		}
	}
	
	public override Status Update ()
	{
		if (onDisabled) {
			return Status.Running;
		}
		
		if (!battleChara._isGuard) {
			tree.SendEvent (_guardBreakEvent.id);
			return Status.Success;
		}
		
		// Non-master clients still react to a guard break but never time the guard out.
		if (!PhotonNetwork.isMasterClient)
			return Status.Running;
		
		// The check runs before the add, so the finish event is sent on the frame after the timer
		// passes _guardTime.
		if (_guardTimer > _guardTime) {
			tree.SendEvent (_finishEvent.id);
			return Status.Success;
		}
		
		_guardTimer += Time.deltaTime;
		
		if (_showEffect && !_effectDmgOnly) {
			spentTime += Time.deltaTime;
			if (spentTime > _effectTime) {
				_guardEffect.SetActive (false);
				_showEffect = false;
				spentTime = 0;
			} else {
				return Status.Running;
			}
		}
		
		return Status.Running;
	}
	
	public override void OnDisable ()
	{
		battleChara._isGuard = false;
		battleChara._counterFlag = false;
		
		battleChara._BattleParamMulDic.Remove (this);
		battleChara.UpdateBattleParam ();
		
		if (_guardEffect != null && !_effectDmgOnly) {
			_guardEffect.gameObject.SetActive (false);
		}
		enemy.guardHitEffectEvent -= OnShowHitEffect;
		for (int i = 0; guardPointList != null && i < guardPointList.Length; ++i) {
			guardPointList [i].OnAtkHitAction -= OnAtkHit;
		}
	}
}

}
