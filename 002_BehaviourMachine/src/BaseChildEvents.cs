/*
 * Points the event and message nodes of a child object's behaviour components at its parent
 * character. Awake sets each SendMessage node on this object's trees and action states to the
 * parent object. OnEnable caches the parent and its StateMachine and retargets the
 * SendEventToOther nodes in _fsm's action states.
 */
using UnityEngine;
using System.Linq;
using BehaviourMachine;

public class BaseChildEvents : BaseFsmEvents {

	[HideInInspector]
	public StateMachine		_ParentFsm;	//	親オブジェ（キャラ）のFSM

	protected GameObject	_ParentObj;


	public GameObject ParentObj
	{
		get
		{
			return _ParentObj;
		}
	}


    protected override void Awake()
	{
		base.Awake ();

		SetSendEventParent ();
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		// Requires a parent transform. Because it is read again on each enable, a re-parented
		// child targets its new parent.
		_ParentObj = transform.parent.gameObject;
		_ParentFsm = _ParentObj.GetComponent<StateMachine> ();
		
		if (_fsm != null)
		{
			// The GetType comparisons match exact types only, so subclasses of ActionState or
			// SendEventToOther are skipped.
			var stateList = _fsm.states.Where (s => s.GetType () == typeof(ActionState));
			foreach(var state in stateList)
			{
				var nodeList = (state as ActionState).GetNodes().Where (n => n.GetType() == typeof(SendEventToOther));
				foreach(var node in nodeList)
				{
					(node as SendEventToOther).other.Value = _ParentObj;
				}
			}
		}
	}
	
	
	//	自分以下のFSMで使用するイベントの親を設定する
	private void SetSendEventParent()
	{
		var trees = GetComponents<BehaviourTree>();
		foreach(var tree in trees)
		{
			var sendMessageList = tree.GetNodes().Where (n => n.GetType() == typeof(SendMessage)).ToList();
			foreach(SendMessage msg in sendMessageList)
			{
				msg.gameObject.Value = transform.parent.gameObject;
			}
		}
		
		var states = GetComponents<ActionState>();
		foreach(var state in states)
		{
			var sendMessageList = state.GetNodes().Where (n => n.GetType() == typeof(SendMessage)).ToList();
			foreach(SendMessage msg in sendMessageList)
			{
				msg.gameObject.Value = transform.parent.gameObject;
			}
		}
	}
}
