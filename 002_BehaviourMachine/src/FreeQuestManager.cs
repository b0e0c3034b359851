/*
 * Runs one free quest at a time. QuestStart loads the quest's criteria rows by id and splits them
 * into a limit condition and a clear condition. It sets up the matching counters and has a
 * parts_Mission_Drawer panel show them. Gameplay code then reports events through CheckHitNum,
 * CountUpOnDamage, TargetClear and DefeatEnemy, and each of these returns early unless its
 * condition type is active and the step is started. The quest clears once both condition flags are
 * true, and fails when the timer runs out or the damage budget is used up. The panel is created on
 * demand, kept across scene loads, and destroyed when a non-battle scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// フリークエストの実行情報と進行管理。
/// パーツの生成と削除。
/// </summary>
public class FreeQuestManager : LordaVik {
	/// <summary>
	/// Assigned in Awake. parts_Mission_Drawer reads it in its own Awake to reach this manager.
	/// </summary>
	public static FreeQuestManager instance;
	
	public parts_Mission_Drawer _parts_Mission_Drawer;
	
	/// <summary>
	/// Tells the event methods which limit counter to update. QuestStart only overwrites it when a
	/// limit row is present, and if there are several limit rows the last one read wins.
	/// </summary>
	public LimitConditionType _limitConditionType = LimitConditionType.none;
	/// <summary>
	/// Lifecycle: none until QuestStart, started while events are counted, then cleared or failed.
	/// DropFreeQuestUI returns it to none.
	/// </summary>
	enum Step { none, started, cleared, failed }
	
	/// <summary>
	/// If several clear rows are read, the last one read sets this type, but every defeat_enemy row
	/// still adds its enemy to _enemyIdNumSet.
	/// </summary>
	public ClearConditionType _clearConditionType = ClearConditionType.none;
	/// <summary>
	/// Both enums share one numbering of MQuestClearCriteria.type, so a single switch can sort
	/// rows: 0 to 3 are limits and 4 to 5 are clear goals. ClearConditionType.none is -1 so it
	/// never collides with limit none.
	/// </summary>
	public enum LimitConditionType { none = 0, time_limit = 1, hit_num = 2, damage_cnt = 3 }
	public enum ClearConditionType { none = -1, defeat_enemy = 4, target_clear = 5, }
	
	/// <summary>
	/// CheckQuestClear needs both flags true. The limit flag starts true for none, time_limit and
	/// damage_cnt because those hold until broken. For hit_num it stays false until a combo reaches
	/// the target.
	/// </summary>
	bool _limitConditionOk = false;
	bool _clearConditionOk = false;
	
	[SerializeField]
	Step _step = Step.none;
	
	IList<MQuestClearCriteria>	_QuestClearDataList = null;
			
	// limit condition timer
	float		_timer;
	/// <summary>
	/// True pauses the countdown. QuestStart leaves it true, so time only starts running once
	/// UIShowFirst or a later StartTimer clears it.
	/// </summary>
	bool 		_timerStopFlag;
	
	// limit condition hit count
	int	_maxHitCnt;
	/// <summary>
	/// _clearHitCnt is the required combo and _maxHitCnt is the best combo seen so far.
	/// </summary>
	int	_clearHitCnt;
	
	// limit condition damage count
	int	_damageCnt;
	/// <summary>
	/// _damageCnt counts hits taken against the budget in _maxDamageCnt.
	/// </summary>
	int	_maxDamageCnt;
	
	/// <summary>
	/// Null means no countdown is running; StopTimerRoutine resets it to null.
	/// </summary>
	Coroutine	_TimerRoutine;
		
	// clear condifion defeat enemies
	Dictionary<int, int> _enemyIdNumSet = new Dictionary<int, int>();
	/// <summary>
	/// _enemyIdNumSet maps each target enemy ID to the kills still needed. This field holds how
	/// many of those entries have reached zero.
	/// </summary>
	int _defeatTaskClearCnt;
	/// <summary>
	/// Set when an entry's count reaches zero; it is consumed and reset within the same DefeatEnemy
	/// call.
	/// </summary>
	bool _showTaskClearFx = false;
	
	
	///-------------------------------------------------------
	///               UNITY START
	///-------------------------------------------------------
	
	public bool MissionStarted { get { return _step == Step.started; } }
	public bool MissionNotStarted { get { return _step == Step.none; } }
	public bool MissionCleared { get { return _step == Step.cleared; } }
	public bool MissionFailed { get { return _step == Step.failed; } }
	
	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The step is set to started before any drawer call, because every drawer setter returns early
	/// unless MissionStarted is true.
	/// </summary>
	public void QuestStart(int questClearId) {
		_limitConditionOk = false;
		_clearConditionOk = false;
		_step = Step.started;
		// Must be cleared because Dictionary.Add throws on a key already present. Two defeat_enemy
		// rows with the same enemy_id would still throw.
		_enemyIdNumSet.Clear();
		
		// Prefab
		CreateFreeQuestUI();
		
		// Hides every condition widget and empties the drawer's enemy slots, so the rows below
		// re-show only what this quest uses.
		_parts_Mission_Drawer.Init();
		
		// Condition Setting
		_QuestClearDataList = DatabaseHelper.GetQuestClearCriteriaList(questClearId);

		foreach(MQuestClearCriteria c in _QuestClearDataList) {
			switch(c.type) {
				// none condition
				case (int)LimitConditionType.none:
					_limitConditionType = LimitConditionType.none;
					_limitConditionOk = true;
					_parts_Mission_Drawer.ShowNoLimit();
					break;
				// limit
				case (int)LimitConditionType.time_limit:
					// type_param is the limit in seconds; for example, 90 first displays "1:30".
					// The fade handlers pause the countdown during loading screens, and
					// StopTimerRoutine removes them.
					_limitConditionType = LimitConditionType.time_limit;
					_limitConditionOk = true;
					_timerStopFlag = true;
					_timer = c.type_param;
					_parts_Mission_Drawer.SetRemainingTimer(GetRemainingTime());
					StartTimer();
					Panel_NowLoading_Anime_Black._FadeOutStartAction += StopTimer;
					Panel_NowLoading_Anime_Black._FadeInEndAction += StartTimer;
					break;
				// _limitConditionOk is left false here and only becomes true once CheckHitNum sees
				// a combo at or above type_param.
				case (int)LimitConditionType.hit_num:
					_limitConditionType = LimitConditionType.hit_num;
					_clearHitCnt = c.type_param;
					_maxHitCnt = 0;
					_parts_Mission_Drawer.ShowMaxHitNumCond();
					break;
				// A budget of 1, or any value below 2, shows the no-damage widget. A budget of 2
				// or more shows one heart per allowed hit.
				case (int)LimitConditionType.damage_cnt:
					_limitConditionType = LimitConditionType.damage_cnt;
					_limitConditionOk = true;
					_maxDamageCnt = c.type_param;
					_damageCnt = 0;
					if(_maxDamageCnt == 1) 
						_parts_Mission_Drawer.ShowNoDamageCond();
					if(_maxDamageCnt >= 2) 
						_parts_Mission_Drawer.SetRemainingDamageCnt(_maxDamageCnt, true);
					else 
						_parts_Mission_Drawer.ShowNoDamageCond();
					break;
				
				// clear
				case (int)ClearConditionType.defeat_enemy:
					_clearConditionType = ClearConditionType.defeat_enemy;
					_enemyIdNumSet.Add(c.enemy_id, c.type_param);
					_parts_Mission_Drawer.SetEnemyDefeatedNum(c.enemy_id, c.type_param);
					break;
				case (int)ClearConditionType.target_clear:
					_clearConditionType = ClearConditionType.target_clear;
					_parts_Mission_Drawer.SetTargetClearWords();
					break;
				default:
					break;
			}
		}
		
		
	}
	
	
	///-------------------------------------------------------
	///               CONDITION CHECKS
	///-------------------------------------------------------
	
	
	/// <summary>
	/// タイマーカウントを開始します。（すでに開始済みならポーズの解除のみ。）
	/// </summary>
	public void StartTimer() {
		// may be trying to start timer when condition type is not timer.
		if(_limitConditionType != LimitConditionType.time_limit)		return;
		if(_step != Step.started) 										return;
		
		// The first call starts the coroutine but leaves _timerStopFlag as it is. Later calls,
		// such as from the fade-in event, only unpause.
		if(_TimerRoutine == null) {
			_TimerRoutine = StartCoroutine(TimerRoutine());
			
		}
		else { 
			_timerStopFlag = false;
		}
	}
	
	
	/// <summary>
	/// Subtracts frame time while not paused. It pushes the label only when the whole-second part
	/// changes, for example once when 60.0 drops to 59.98, rather than every frame.
	/// </summary>
	IEnumerator TimerRoutine() {
		int timerForDisplay = (int)_timer;
		_limitConditionOk = true;
		while(_timer > 0f) {
			if( ! _timerStopFlag ) {
				_timer -= Time.deltaTime;
			}
			if(timerForDisplay != (int)_timer) {
				timerForDisplay = (int)_timer;
				_parts_Mission_Drawer.SetRemainingTimer(GetRemainingTime());
			}
			
			yield return null;
		}
		
		// The last subtraction can overshoot below zero, so the value is clamped to zero.
		_timer = 0f;
		_limitConditionOk = false;
		
		QuestFailed();
		
		// In the battle map scene the player is frozen and the panel is removed after 2 seconds.
		if(SceneManager._isBattleMapScene) {
			BattleMapScene.instance.MissionQuestFailed();
			PlayerCharacter.LocalPlayer.dontMove = true;
			this.WaitThenCallbackRoutine(2f, () => 
			{
				DropFreeQuestUI();
			});
		}
	}
	
	/// <summary>
	/// タイマーカウントを停止します。タイマーの終了はしない。
	/// </summary>
	public void StopTimer() {
		// Only pauses; the coroutine keeps yielding until StartTimer or UIShowFirst clears the
		// flag.
		if(_limitConditionType != LimitConditionType.time_limit)		return;
		if(_step != Step.started) 										return;
		
		_timerStopFlag = true;
	}
	
	/// <summary>
	/// Formats as minutes and zero-padded seconds; for example, 125.7 gives 2 and 5, so "2:05".
	/// </summary>
	public string GetRemainingTime() {
		
		if(_timer < 0f) _timer = 0f;
		
		string min = ((int)(_timer / 60)).ToString();
		string sec = ((int)(_timer % 60)).ToString("00");
		return min + ":" + sec;
	}
	
	/// <summary>
	/// Only a higher combo than the best so far re-evaluates. With a target of 10, a combo of 7
	/// keeps the flag false and 12 sets it true. Lower combos after that are ignored, so the flag
	/// stays true.
	/// </summary>
	public void CheckHitNum(int hit_num) {
		if(_limitConditionType != LimitConditionType.hit_num)	return;
		if(_step != Step.started) 							return;
		
		if(_maxHitCnt < hit_num) {
			_maxHitCnt = hit_num;
		
			_limitConditionOk = (_maxHitCnt >= _clearHitCnt);
			CheckQuestClear();
		}
	}
	
	/// <summary>
	/// With a budget of 3, the first two hits leave 2 and then 1 hearts. The third hit makes 3 &lt;
	/// 3 false and fails the quest. With a budget of 1, the first hit fails it.
	/// </summary>
	public void CountUpOnDamage() {
		if(_limitConditionType != LimitConditionType.damage_cnt)	return;
		if(_step != Step.started) 							return;
		
		_damageCnt++;
		if(_maxDamageCnt >= 2)
			_parts_Mission_Drawer.SetRemainingDamageCnt(_maxDamageCnt - _damageCnt);
		
		SoundManager.instance.PlaySE(3, 25, 0f, false, -1, 0.05f);
		
		_limitConditionOk = (_damageCnt < _maxDamageCnt);
		if( ! _limitConditionOk ) QuestFailed();
	}
	
	public void TargetClear() {
		if(_clearConditionType != ClearConditionType.target_clear) return;
		if(_step != Step.started) 							return;
		
		_clearConditionOk = true;
		CheckQuestClear();
		
		_parts_Mission_Drawer.TargetCleared();
	}
	
	/// <summary>
	/// Target keys whose decimal text starts with "2" match only an equal master ID. Other keys
	/// match when their last three digits equal the defeated enemy's; for example, 1000123 matches
	/// 3000123. Both IDs need at least three digits for Substring. If several keys match, the last
	/// one iterated wins.
	/// </summary>
	public void DefeatEnemy(EnemyCharacter enemy) {
		if(_clearConditionType != ClearConditionType.defeat_enemy) return;
		if(_step != Step.started) 							return;
		
		/** 対象のIDか、倒したエネルギーIDを所持した敵か**/
		int enemyId = 0;
		foreach(KeyValuePair<int, int> pair in _enemyIdNumSet) {

			//ダークモンスターチェック
			var targetIsDarkmonster = pair.Key.ToString().StartsWith("2");
			
			//対象がダークモンスターならIDが一致するときenemyIdにIDを代入
			if(targetIsDarkmonster)
			{
				if(pair.Key == enemy._EnemyMasterId) enemyId = pair.Key;
			}
			//通常モンスター
			else
			{
				var targetId  = pair.Key.ToString();
				var trgEnemyId = targetId.Substring(targetId.Length-3);
				
				//倒した敵のエネルギータイプが一致するならenemyIdにIDを代入
				var clearId   = enemy._EnemyMasterId.ToString();
				var clrEnemyId = clearId.Substring(clearId.Length-3);	
						
				if (trgEnemyId.Equals(clrEnemyId)) enemyId = pair.Key;
			}
		}
		// 0 means no target matched, so 0 cannot itself be a target ID.
		if(enemyId == 0) return;
		
		// The count never drops below zero; extra kills after a goal is met just redraw 0.
		if(_enemyIdNumSet[enemyId] > 0) {
			_enemyIdNumSet[enemyId]--;
			if(_enemyIdNumSet[enemyId] == 0) {
				_showTaskClearFx = true;
			}
		}
		
		_parts_Mission_Drawer.SetEnemyDefeatedNum(enemyId, _enemyIdNumSet[enemyId]);
		
		// For example, with 3 targets, the second to reach zero plays the progress effect with the
		// number 2. The last one to reach zero sets the clear flag instead.
		if(_showTaskClearFx) {
			_defeatTaskClearCnt = _enemyIdNumSet.Count(p => p.Value == 0);
			
			if(_defeatTaskClearCnt < _enemyIdNumSet.Count()) {
				_parts_Mission_Drawer.StartFx_ShowClearNum(_defeatTaskClearCnt);
				SoundManager.instance.PlaySE(1, 16, 0f, false, -1, 0.05f);
			}
			else {
				_clearConditionOk = true;
				CheckQuestClear();
			}
			
			
			_showTaskClearFx = false;
		}
		
	}
	
	/// <summary>
	/// Stopping the routine freezes the remaining time at its cleared value. The jingle waits 0.3
	/// seconds, and defeat_enemy quests also show the clear label 2 seconds after the task-complete
	/// effect.
	/// </summary>
	private void CheckQuestClear() {
		if(_limitConditionOk && _clearConditionOk) {
			_step = Step.cleared;
			StopTimerRoutine();
			
			if(_clearConditionType == ClearConditionType.defeat_enemy) {
				_parts_Mission_Drawer.StartFx_TaskComplete();
				this.WaitThenCallbackRoutine(2f, () =>
				{
					_parts_Mission_Drawer.ShowClearBattleLabel();
				});
			}
			
			this.WaitThenCallbackRoutine(0.3f, () =>
			{
				// クリア音
				SoundManager.instance.PlayJingle(2);
			});
		}
	}
	
	/// <summary>
	/// Plays the mission-clear effect only if the quest is already in the cleared step.
	/// </summary>
	public void CheckPlayingClearFx() {
		if(_step == Step.cleared) {
			_parts_Mission_Drawer.StartFx_MissionClear();
		}
	}
	
	private void QuestFailed() {
		_step = Step.failed;
		StopTimerRoutine();
		_parts_Mission_Drawer.StartFx_MissionFailed();		
		
		// 失敗音
		SoundManager.instance.PlaySE(1, 17, 0f, false, -1, 0.05f);
	}
	
	/// <summary>
	/// Removing a handler that was never added has no effect on a C# event or delegate, so this is
	/// also called for quests without a time limit.
	/// </summary>
	private void StopTimerRoutine() {
		if(_TimerRoutine != null) {
			StopCoroutine(_TimerRoutine);
			_TimerRoutine = null;
		}
		Panel_NowLoading_Anime_Black._FadeOutStartAction -= StopTimer;
		Panel_NowLoading_Anime_Black._FadeInEndAction -= StartTimer;
	}
	
	
	///-------------------------------------------------------
	///               PREFAB
	///-------------------------------------------------------
	
	public void CreateFreeQuestUI() {
		// If a panel already exists it is reused; otherwise the prefab is loaded from Resources.
		if(_parts_Mission_Drawer != null)	return;
		
		GameObject prefab = UnityEngine.Resources.Load<GameObject>("parts_Mission_Drawer");
		GameObject obj = (GameObject)Instantiate(prefab);
		DontDestroyOnLoad(obj);		// シーン遷移で消えるのを防ぐ。
		
		// The prefab's own local position is saved and restored around ResetTransform.
		Vector3 tmp = obj.transform.localPosition;
		obj.transform.ResetTransform(base.transform);
		obj.transform.localPosition = tmp;
		
		_parts_Mission_Drawer = obj.GetComponent<parts_Mission_Drawer>();
		
	}
	
	/// <summary>
	/// Setting the step back to none makes every event method return early until the next
	/// QuestStart.
	/// </summary>
	public void DropFreeQuestUI() {
		if(_parts_Mission_Drawer != null) {
			
			Destroy(_parts_Mission_Drawer.gameObject);
			
			StopTimerRoutine();
			
			_parts_Mission_Drawer = null;
			_step = Step.none;
		}
	}
	
	public void HideUI() {
		if(_parts_Mission_Drawer != null) {
			_parts_Mission_Drawer.HidePanel();
		}
	}
	public void ShowUI() {
		if(_parts_Mission_Drawer != null) {
			_parts_Mission_Drawer.ShowPanel();
		}
	}
	public void UIShowFirst() {
		if(_parts_Mission_Drawer != null) {
			_parts_Mission_Drawer.ShowFirst();
			// Clears the pause that QuestStart left on a started countdown.
			if(_TimerRoutine != null){
				_timerStopFlag = false;
			}
		}
	}
	
	/// <summary>
	/// オブザーバー。シーンが読み込まれるごとに呼び出される。
	/// </summary>
	/// <param name="level">テスト用にシーンレベルを受け取ってみる。</param>
	private void OnLevelWasLoaded(int level) {
		// 戦闘以外のシーンに移行するとき
		if(!Application.loadedLevelName.Contains("Battle") && !Application.loadedLevelName.Equals("BlankScene")) {
			// Any scene whose name lacks "Battle" and is not "BlankScene" removes the panel and
			// stops the timer.
			DropFreeQuestUI();
		}
	}
}
