/*
 * A base for state-machine event components. Awake caches the StateMachine on this object and the
 * BattleCharacter above it unless they are already assigned. In the editor, ticking _resetFlag
 * rebuilds _StateList from every BehaviourTree here. doUpdate only refreshes the tree and child
 * object of entries whose state name already exists, and each flag clears itself after use.
 * JumpActionParam holds jump timing and distances, and SetParams also marks it active.
 */
using UnityEngine;
using TooltipAttribute = UnityEngine.TooltipAttribute;
using System.Collections.Generic;
using BehaviourMachine;

[RequireComponent(typeof(StateMachine))]
public abstract class BaseFsmEvents : MonoBehaviour {

	[Tooltip("State List を新規に作り直します")]
	public bool _resetFlag;
	[Tooltip("State List を再セットアップします")]
	public bool doUpdate;
	[HideInInspector]
	public StateMachine _fsm;
	
	public JumpActionParam _JumpActionParam;	//ジャンプ処理に使うパラメータ

	[HideInInspector]
	public BattleCharacter _BattleChara;

	public List<StateList> _StateList = new List<StateList>();


	protected virtual void Awake()
	{
		if(_fsm == null)
			_fsm = GetComponent<StateMachine>();
		
		if(_BattleChara == null)
			_BattleChara = GetComponentInParent<BattleCharacter>();
	}

	protected virtual void OnEnable()
	{}
	
	protected virtual void OnDisable()
	{}
	
	protected virtual void Start()
	{}
	
	protected virtual void Update()
	{}

	protected virtual void OnValidate()
	{
		if(_resetFlag) {
			RecreateList();
			_resetFlag = false;
		}
		else if(doUpdate) {
			var trees = GetComponents<BehaviourMachine.BehaviourTree>();
			
			//	StateListに含まれるStateを比較して足りないものを追加
			foreach(var it in trees)
			{
				foreach(var sl in _StateList)
				{
					// Trees without a matching entry are not added on this path; only _resetFlag
					// creates entries.
					if(sl._stateName == it.stateName)
					{	//	ステート名比較
						//既にあるStateはBehaviourTreeを更新
						sl._tree = it;
						
						//	BehaviourMachineの子要素に同名のオブジェクトがあったら、StateList._childObjに保存
						foreach( var sm in GetComponentsInChildren<StateMachine>(true) ) {
							// Names compare case-insensitively, and the last matching StateMachine
							// in hierarchy order wins.
							if(sl._stateName.ToLower() == sm.gameObject.name.ToLower()) {
								sl._childObj = sm.gameObject;
							}
						}
						break;
					}
				}
			}
		
			//目視確認用にエディターに表示し終わったらフラグを降ろす
			doUpdate = false;
		}
	}

	/// <summary>
	/// StateListを作り直すメソッド
	/// </summary>
	private void RecreateList()
	{
		// Clearing first drops entries for removed trees, together with any _childObj link that is
		// not found again.
		_StateList.Clear();
		var trees = GetComponents<BehaviourMachine.BehaviourTree>();
		
		foreach(var it in trees)
		{
			StateList _statelist = new StateList();
			_statelist._stateName = it.stateName;
			_statelist._tree = it;
			
			//	BehaviourMachineの子要素に同名のオブジェクトがあったら、StateList._childObjに保存
			foreach( var sm in GetComponentsInChildren<StateMachine>(true) ) {
				if(_statelist._stateName.ToLower() == sm.gameObject.name.ToLower()) {
					_statelist._childObj = sm.gameObject;
				}
			}
			
			_StateList.Add( _statelist );
		}
	}
}

[System.Serializable]
public class JumpActionParam {
	public bool  _active	= false;
	public float _move_z	= 0;
	public float _time		= 0.6f;
	public float _jump_y	= 2.4f;
	public float _move_x	= 3;

	public void SetParams(float time, float jumpY, float moveX, float moveZ = 0) {
		_time = time;
		_jump_y = jumpY;
		_move_x = moveX;
		_move_z = moveZ;
		_active  = true;
	}
}
