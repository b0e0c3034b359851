/*
 * Draws the free-quest mission panel: condition widgets, per-enemy kill labels with icons, damage
 * hearts, and the clear, progress and fail animations that FreeQuestManager triggers. Most setters
 * return early unless the manager reports the mission as started, so QuestStart must set the step
 * before calling them. Enemy targets take label and icon slots in the order they arrive, tracked
 * in _enemyInfoDic, which Init empties for each quest. The contents slide between a raised and a
 * lowered position with LeanTween, and HidePanel moves the whole panel to y 1000.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class parts_Mission_Drawer : LordaVik {
	/// <summary>
	/// Pairs an enemy's master data with the label row it was given. The texture is only stored
	/// when it is not null.
	/// </summary>
	private class EnemyInfo{
		public MQuestMapBattleWaveEnemy data;
		public UILabel uilabel;
		public UITexture uitexture;
		
		public EnemyInfo(int enemyId, UILabel label, UITexture texture = null){
			data = DatabaseHelper.GetQuestMapBattleWaveEnemy(enemyId);
			uilabel = label;
			if(texture != null) uitexture = texture;
		}
	}
	
	/// <summary>
	/// _ConditionLabels, _ClearLabelObjs, _EnemyIcon and _labelDefaultLPos are parallel: index i
	/// refers to the same row. They need at least as many entries as the quest has enemy targets.
	/// </summary>
	[SerializeField]
	private UILabel[] _ConditionLabels;
	[SerializeField]
	private GameObject[] _ClearLabelObjs;
	
	[SerializeField]
	private UITexture[] _EnemyIcon;
	
	[SerializeField]
	private GameObject	_ContentsRoot;
	
	
	// CONDITION LIMIT
	[SerializeField]
	private GameObject	_RemainingTimerCondObj;
	[SerializeField]
	private GameObject	_MaxHitNumCondObj;
	[SerializeField]
	private GameObject	_NoDamageCondObj;
	[SerializeField]
	private GameObject	_NoLimitObj;
	[SerializeField]
	private GameObject	_DamageCntCondObj;
	
	[SerializeField]
	private UILabel	_RemainingTimerLabel;
	[SerializeField]
	private UILabel	_MaxHitNumLabel;
	/// <summary>
	/// One entry per heart slot. The parent of each on object is the slot itself, and isInit shows
	/// or hides that parent.
	/// </summary>
	[SerializeField]
	private GameObject[]	_DmgCntHartOnObjs;
	[SerializeField]
	private GameObject[]	_DmgCntHartOffObjs;
	
	// Mission Clear FX
	[SerializeField]
	private GameObject _MissionClearFxObj;
	[SerializeField]
	private Animator _MissionClearAnim;
	[SerializeField]
	private GameObject _ClearBattleLabelObj;
	[SerializeField]
	private GameObject _MissionLimitLabelObj;
	[SerializeField]
	private GameObject _ConditionLabelsTopObj;
	
	[SerializeField]
	private GameObject _ArrowRootObj;
	[SerializeField]
	private GameObject _ArrowOnBtnObj;
	[SerializeField]
	private GameObject _ArrowOffBtnObj;
	
	/// <summary>
	/// Indexed by count minus one: _ClearMaxNumObjs by the total number of targets and
	/// _ClearNumObjs by the number done.
	/// </summary>
	[SerializeField]
	private GameObject[] _ClearMaxNumObjs;
	[SerializeField]
	private GameObject[] _ClearNumObjs;
	
	/// <summary>
	/// 親オブジェクトであるFreeQuestManager。
	/// </summary>
	FreeQuestManager _FreeQuestManager;
	
	/// <summary>
	/// Maps each enemy ID to its row. Its Count is also the index of the next free slot.
	/// </summary>
	Dictionary<int, EnemyInfo> _enemyInfoDic = new Dictionary<int, EnemyInfo>();
	
	/// <summary>
	/// _moveDownLocalY is the lowered y of _ContentsRoot, and _panelDefaultY is the panel's y while
	/// shown.
	/// </summary>
	float _moveDownLocalY = -246.6f;
	float _panelDefaultY = 328f;
	Vector3 _defaultLPos;
	Vector3[] _labelDefaultLPos;
	/// <summary>
	/// Holds the 5-second auto-raise from ShowFirst so that SwitchPanelDisplay can cancel it.
	/// </summary>
	Coroutine _showfirstcoroutine;
	
	/// <summary>
	/// Default positions are captured here, before any tween or label shift, so Init can restore
	/// them.
	/// </summary>
	void Awake() {
		_FreeQuestManager = FreeQuestManager.instance;
		transform.SetLocalPositionY(_panelDefaultY); 
		_defaultLPos = _ContentsRoot.transform.localPosition;
		_labelDefaultLPos = _ConditionLabels.Select(lbl => lbl.transform.localPosition).ToArray();
	}
	
	/// <summary>
	/// Start runs after QuestStart's synchronous setup, so a newly created panel stays off view
	/// until ShowFirst or ShowPanel is called.
	/// </summary>
	void Start() {
		HidePanel();
	}
	
	public void ShowFirst(){
		ShowPanel();
		SwitchPanelDisplay_MoveDown();
		_showfirstcoroutine = this.WaitThenCallbackRoutine(5f, SwitchPanelDisplay_MoveUp);
	}
	
	/// <summary>
	/// Restores label positions because SetEnemyDefeatedNum and SetTargetClearWords shift them left
	/// when no icon is shown.
	/// </summary>
	public void Init() {
		_ConditionLabels.Each(lbl => {
			lbl.transform.parent.gameObject.SetActive(false);
		});
		for(int i = 0; i < _ConditionLabels.Length; i++) {
			_ConditionLabels[i].transform.localPosition = _labelDefaultLPos[i];
		}
		_ClearLabelObjs.Each(obj => {
			obj.SetActive(false);
		});
		_EnemyIcon.Each(Icon => {
			Icon.gameObject.SetActive(false);
		});

		_RemainingTimerCondObj.SetActive(false);
		_MaxHitNumCondObj.SetActive(false);
		_NoDamageCondObj.SetActive(false);
		_NoLimitObj.SetActive(false);
		_DamageCntCondObj.SetActive(false);
		_ClearBattleLabelObj.SetActive(false);
		_MissionLimitLabelObj.SetActive(true);
		_MissionClearFxObj.SetActive(false);
		
		_enemyInfoDic.Clear();
	}
	
	/// <summary>
	/// A new ID takes slot _enemyInfoDic.Count, so the third target uses slot 2. Its icon is loaded
	/// from "MissionEnemyIcon/" plus the ID. Without an icon, the label moves left by two thirds of
	/// the icon width to close the gap. At num 0 the row's clear mark is shown.
	/// </summary>
	public void SetEnemyDefeatedNum(int enemyId, int num) {
		if(!_FreeQuestManager.MissionStarted) 	return;
		
		
		
		// ラベルやアイコンはまだ設定したことない敵IDならば
		if(!_enemyInfoDic.ContainsKey(enemyId)) {
			var label = _ConditionLabels[_enemyInfoDic.Count];
			var texture = _EnemyIcon[_enemyInfoDic.Count];
			
			label.transform.localPosition = _labelDefaultLPos[_enemyInfoDic.Count];
			label.transform.parent.gameObject.SetActive(true);			
			Texture2D iconTexture = null;
			
			
			// ダークモンスターチェック ダーク以外アイコンないとき？（ファイル名例:MissionEnemyIcon/2006101）
			string targetStr = "MissionEnemyIcon/" + enemyId;
			iconTexture = UnityEngine.Resources.Load(targetStr) as Texture2D;
			
			// アイコンがあるとき
			if(iconTexture != null){
				texture.mainTexture = iconTexture;
				texture.gameObject.SetActive(true);
			}
			// ないとき
			else {
				label.transform.AddLocalPositionX(-(_EnemyIcon[_enemyInfoDic.Count].localSize.x / 3f * 2f));
			}			
			
			EnemyInfo newEnemy = new EnemyInfo(enemyId, label, texture);						
			_enemyInfoDic.Add(enemyId, newEnemy);
		}
		
		_enemyInfoDic[enemyId].uilabel.text = "を" + num.ToString() + "体倒せ";
		
		// クリアしていたら
		if(num == 0) {
			// The slot index is found by the label reference, since EnemyInfo does not store it.
			int clearIndex = _ConditionLabels.ToList().IndexOf(_enemyInfoDic[enemyId].uilabel);
			_ClearLabelObjs[clearIndex].SetActive(true);
		}
	}
	
	/// <summary>
	/// Uses row 0. After Init the dictionary is empty, so the width offset comes from icon slot 0.
	/// </summary>
	public void SetTargetClearWords() {
		if(!_FreeQuestManager.MissionStarted) return;
		
		var label = _ConditionLabels[0];
		label.transform.parent.gameObject.SetActive(true);
		label.transform.localPosition = _labelDefaultLPos[0];
		label.transform.AddLocalPositionX(-(_EnemyIcon[_enemyInfoDic.Count].localSize.x / 3f * 2f));
		label.text = "TARGETを倒せ";
	}
	
	public void TargetCleared() {
		_ClearLabelObjs[0].SetActive(true);
	}
	
	/// <summary>
	/// The widget is activated on the first call, so no separate show method is needed.
	/// </summary>
	public void SetRemainingTimer(string time) {
		if(!_FreeQuestManager.MissionStarted) return;
		
		if(!_RemainingTimerCondObj.activeSelf) {
			_RemainingTimerCondObj.SetActive(true);
		}
		
		_RemainingTimerLabel.text = time;
	}
	
	public void ShowMaxHitNumCond() {
		if(!_FreeQuestManager.MissionStarted) return;
		
		_MaxHitNumCondObj.SetActive(true);
		
	}
	
	public void ShowNoDamageCond() {
		if(!_FreeQuestManager.MissionStarted) return;
		
		_NoDamageCondObj.SetActive(true);
	}
	
	public void ShowNoLimit() {
		if(!_FreeQuestManager.MissionStarted) return;
		
		_NoLimitObj.SetActive(true);
	}
	
	public void SetRemainingDamageCnt(int num, bool isInit = false) {
		if(!_FreeQuestManager.MissionStarted) return;
		
		// With a budget of 3, init shows slots 0 to 2 and hides the rest. After one hit, num is 2
		// and slot 2's off object is switched on.
		if(isInit) {
			_DamageCntCondObj.SetActive(true);
			for(int i = 0; i < _DmgCntHartOnObjs.Length; i++) {
				_DmgCntHartOnObjs[i].transform.parent.gameObject.SetActive(i < num);
				_DmgCntHartOffObjs[i].SetActive(false);
			}
		}
		// After first setup, on and off objects are only switched on here, never off, so each
		// slot's off object is expected to draw over its on object.
		for(int i = 0; i < _DmgCntHartOnObjs.Length; i++) {
			if(i < num) {
				_DmgCntHartOnObjs[i].SetActive(true);
			}
			if(i >= num) {
				_DmgCntHartOffObjs[i].SetActive(true);
			}
		}
	}
	
	public void ShowClearBattleLabel() {
		_ClearBattleLabelObj.SetActive(true);
		_MissionLimitLabelObj.SetActive(false);
	}
	
	
	/// <summary>
	/// Unlike the other effects, this one does not check whether the effect object is already
	/// active, so it can replace a running task-complete animation.
	/// </summary>
	public void StartFx_MissionClear() {
		_MissionClearFxObj.SetActive(true);
		_MissionLimitLabelObj.SetActive(false);
		_ConditionLabelsTopObj.SetActive(false);
		_MissionClearAnim.Play("MissionComp");
	}
	/// <summary>
	/// While the effect object is active, this call and the progress and fail effects are ignored.
	/// </summary>
	public void StartFx_TaskComplete() {
		if(_MissionClearFxObj.activeSelf) return;
		
		_MissionClearFxObj.SetActive(true);
		_MissionClearAnim.Play("TaskComp");
	}
	public void StartFx_ShowClearNum(int num) {
		if(_MissionClearFxObj.activeSelf) return;
		
		_MissionClearFxObj.SetActive(true);
		_MissionClearAnim.Play("Atlast");
		SetClearMissionNum(num);
	}
	
	/// <summary>
	/// For example, with 3 targets and 2 done, _ClearMaxNumObjs[2] and _ClearNumObjs[1] are turned
	/// on.
	/// </summary>
	private void SetClearMissionNum(int num) {
		_ClearMaxNumObjs[_enemyInfoDic.Count-1].SetActive(true);
		_ClearNumObjs[num-1].SetActive(true);
	}
	
	public void StartFx_MissionFailed() {
		if(_MissionClearFxObj.activeSelf) return;
		
		_MissionClearFxObj.SetActive(true);
		_MissionClearAnim.Play("MissionFailed_Start");
	}
	
	
	/// <summary>
	/// Toggles the contents: a y above -50 counts as raised. The pending auto-raise is cancelled so
	/// it cannot undo a manual toggle.
	/// </summary>
	public void SwitchPanelDisplay(){
		if(_showfirstcoroutine != null){
			StopCoroutine(_showfirstcoroutine);
		}
		
		LeanTween.cancel(gameObject);
		
		if(_ContentsRoot.transform.localPosition.y > -50){
			SwitchPanelDisplay_MoveDown();
		}
		else{
			SwitchPanelDisplay_MoveUp();
		}
	}
	
	/// <summary>
	/// No tween runs if the contents are already at the default y. The move takes 0.3 seconds.
	/// </summary>
	void SwitchPanelDisplay_MoveUp(){
		if (_ContentsRoot.transform.localPosition.y != _defaultLPos.y) {
			LeanTween.moveLocalY(_ContentsRoot, _defaultLPos.y, 0.3f).setEase(LeanTweenType.easeOutCubic);
			ArrowBtnPushed();
		}
	}
	
	void SwitchPanelDisplay_MoveDown(){
		if (_ContentsRoot.transform.localPosition.y != _moveDownLocalY) {
			LeanTween.moveLocalY(_ContentsRoot, _moveDownLocalY, 0.3f).setEase(LeanTweenType.easeOutCubic);
			ArrowBtnPushed();
		}
	}
	
	/// <summary>
	/// y 1000 moves the panel out of view without deactivating it; ShowPanel restores
	/// _panelDefaultY.
	/// </summary>
	public void HidePanel() {
		LeanTween.cancel(gameObject);
		transform.SetLocalPositionY(1000); 
	}
	
	public void ShowPanel() {
		transform.SetLocalPositionY(_panelDefaultY); 
		_ArrowRootObj.transform.SetEulerAngles(0, 0, 180);
	}
	
	/// <summary>
	/// Runs before the tween moves anything, so the arrow angle reflects the position the contents
	/// are leaving. The button shows its off state at once and its on state 0.2 seconds later.
	/// </summary>
	private void ArrowBtnPushed() {
		_ArrowOffBtnObj.SetActive(true);
		this.WaitThenCallbackRoutine(0.2f, () => {
			_ArrowOnBtnObj.SetActive(true);
		});
		if(_ContentsRoot.transform.localPosition.y > -50) {
			_ArrowRootObj.transform.SetEulerAngles(0, 0, 0);
		}
		else {
			_ArrowRootObj.transform.SetEulerAngles(0, 0, 180);
		}
	}
	
}
