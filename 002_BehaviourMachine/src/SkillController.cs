/*
 * Skill enables chosen MonoAction components on its object when enabled, and deactivates itself
 * and its parent once none of them is enabled. In edit mode it keeps _StartOnActivateList at one
 * flag per MonoAction so the indices match. SkillController gathers the Skill components under its
 * "skill_root" child.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : ExecInEditNoLateUpdate {
	public MonoAction[] _MonoActionArr;
	public List<bool> _StartOnActivateList;
	
	private PlayerCharacter _PlayerCharacter;

	public PlayerCharacter playerCharacter{ get{ return _PlayerCharacter; }}

	protected override void AwakeRun () {
		_PlayerCharacter = transform.GetComponentInParent<PlayerCharacter>();
	}

	protected override void OnEnableRun () {
		for ( int i = 0 ; i < _MonoActionArr.Length ; i++ ) {
			// Actions whose flag is false are left as they are.
			if ( _StartOnActivateList[ i ] ) {
				_MonoActionArr[ i ].enabled = true;
			}
		}
		
		// Only when the owning character is tagged Player does enabling spend the charge:
		// UseCharge empties the equipped gauge and starts its cooldown refill.
		if (_PlayerCharacter.tag == "Player")
		{
			// チャージリセット
			SkillMeter.instance.UseCharge();
		}

		GetComponent<Animation>().Rewind();
	}
	
	protected override void UpdateEdit () {
		_MonoActionArr = GetComponents<MonoAction>();

		// insert list if count is less than mono count
		while(true){
			if(_StartOnActivateList.Count < _MonoActionArr.Length){
				_StartOnActivateList.Add(true);
			}
			else if(_StartOnActivateList.Count > _MonoActionArr.Length){
				_StartOnActivateList.RemoveAt(_StartOnActivateList.Count - 1);
			}

			if(_StartOnActivateList.Count == _MonoActionArr.Length)
				break;
		}
	}
	
	protected override void UpdateRun () {
		bool lActivate = false;
		
		for ( int i = 0 ; i < _MonoActionArr.Length ; i++ ) {
			if ( _MonoActionArr[ i ].enabled ) {
				lActivate = true;
			}
		}
		
		if ( !lActivate ) {
			// The parent is deactivated too, so the whole container is hidden along with this
			// skill.
			gameObject.SetActive( false );
			transform.parent.gameObject.SetActive( false );
			
			// スキルゲージは必要なタイミングですでに回復しているからここでゲージ回復を実行しない。
		}
	}//update
}

public class SkillController : MonoBehaviour {
	private SkeletonAnimation _SkeletonAnimation;
	private List<Skill> _SkillList = new List<Skill>();

	public void Init () {
		SkeletonDataInit();
		InsertSkill();
	}

	private void SkeletonDataInit () {
	}

	private void InsertSkill () {
		// GetComponentsInChildren without true skips inactive objects, so only Skills on active
		// objects are collected.
		_SkillList.AddRange( transform.Find( "skill_root" ).GetComponentsInChildren<Skill>() );
	}

	private void SkillWaitOff () {
		SkillMeter.instance._SkillWait = false;
	}
}
