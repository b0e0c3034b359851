/*
 * Previews skill and damage effects in a test scene. On run it spawns the player and enemy prefabs
 * under this object, removes their network components and fills their blackboards. It also
 * attaches a hit trigger to the player's weapon. OnAtkButton instantiates each configured effect
 * inactive, starts the selected animation state and computes an expected attack length. UpdateRun
 * then advances an attack clock and a hit clock, activating each effect once its delay passes;
 * coroutines hide it again after its _Time. SkillInitial clears all state when every skill effect
 * has ended, or when the attack outlasts its expected length without a hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BehaviourMachine;

public class EffectTestScene : ExecInEdit
{
	/// <summary>
	/// Holds the player state to play and, via GetAnimations, the list of state names to choose
	/// from.
	/// </summary>
	public AnimationName _AnimationNames = new AnimationName();
	/// <summary>
	/// Skill effects placed under the player's body or weapon; the attack ends once each entry's
	/// EndEffect coroutine has run.
	/// </summary>
	public List<Effect> _EffectList = new List<Effect>();
	/// <summary>
	/// Damage effects placed under the enemy's dEffect child; they run on the hit clock and never
	/// count toward _SkillEndCount.
	/// </summary>
	public List<DEffect> _DEffectList = new List<DEffect>();

	//Player Prefab
	public GameObject _PlayerPrefab;
	public GameObject _EnemyPrefab;

	private CharacterComponent character;

	//Player Prefab Animation 
	private StateMachine _Fsm;

	//Skill Effect Param
	private int _SkillEndCount = 0;
	private float _SkillTime = 0;
	/// <summary>
	/// Seconds since the attack started; it advances only while _OnSkill is set.
	/// </summary>
	private float _TimeOnSkillCount = 0;
	/// <summary>
	/// Seconds since OnHit; it advances only while _OnHit is set.
	/// </summary>
	private float _TimeOnHitCount = 0;
	/// <summary>
	/// Expected attack length set by OnAtkButton; passing it without a hit triggers ForceEndEffect.
	/// </summary>
	private float _SkillTimeCount = 0;
	private float _LongDelayTime = 0;
	private bool _OnSkill = false;
	private bool _OnHit = false;
	private bool _StartForceEnd = false;

	//Prefab Create
	private GameObject _Player;
	private GameObject _Enemy;

	//Test Param
	private int _CharaHp = 10000;

	/// <summary>
	/// In edit mode the state name list is refreshed every editor update, so it follows the
	/// prefab's StateMachine.
	/// </summary>
	protected override void UpdateEdit ()
	{
		GetAnimations ();
	}

	protected override void LateUpdateBoth ()
	{
		GetAnimatorStates ();
	}

	protected override void AwakeRun()
	{
		SkillInitial ();

		//Player Prefab dynamic Create
		if (_PlayerPrefab)
		{
			Vector2 playerPos = new Vector3(-12,-3,0);
			GameObject player = (GameObject)Instantiate (_PlayerPrefab, playerPos, Quaternion.identity);
			player.tag = "Player";
			player.transform.parent = transform;

			// The blackboard must define hp and hp_max; both start at _CharaHp (10000).
			Blackboard blackboard = player.GetComponent<Blackboard>(); 
			blackboard.GetIntVar("hp").Value = _CharaHp;
			blackboard.GetIntVar("hp_max").Value = _CharaHp;

			DestroyPhotonComponent(player);

			// When the field is unset, it falls back to whatever object has the Player tag.
			if (!_Player)
			{
				_Player = GameObject.FindWithTag("Player");
			}

			//Skill Effect Object Delete 
			if (_Player.transform.Find("skill_root").transform.childCount != 0)
			{
				GameObject root = _Player.transform.Find("skill_root").transform.GetChild (0).gameObject;

				for (int i=0; i<root.transform.childCount; i++)
				{
					Destroy(root.transform.GetChild(i).gameObject);
				}
			}

			// Weapon trigger contacts will report hits through EffectTestHit.
			_Player.transform.Find ("weapon").gameObject.AddComponent<EffectTestHit> ();

			character = _Player.GetComponent<CharacterComponent> ();

			GetAnimations();
		}

		//Enemy Prefab dynamic Create
		if (_EnemyPrefab) {
			Vector2 EnemyPos = new Vector3(3,-3,0);
			_Enemy = (GameObject)Instantiate (_EnemyPrefab, EnemyPos, Quaternion.identity); 
			_Enemy.tag = "Enemy";
			_Enemy.transform.parent = transform;

			// The other methods find this child by the name dEffect to parent and look up damage
			// effects.
			GameObject dEffect = new GameObject("dEffect");
			dEffect.transform.parent = _Enemy.transform;
			dEffect.transform.localPosition = new Vector3(0,0,0);

			DestroyPhotonComponent(_Enemy);

			//Test Enemy Setting
			Blackboard blackboard = _Enemy.GetComponent<Blackboard>();
			// The enemy targets _Player, which stays null when no player prefab is set.
			blackboard.GetGameObjectVar("target").Value = _Player;
			blackboard.GetIntVar("hp").Value = _CharaHp;
			blackboard.GetIntVar("hp_max").Value = _CharaHp;
		}
	}

	protected override void UpdateRun()
	{
		// Holding Z calls OnAtkButton every frame; the call does nothing while an attack is
		// running.
		if (Input.GetKey(KeyCode.Z))
		{
			OnAtkButton();
		}

		// With an empty _EffectList, 0 >= 0 holds, so the state is reset on every update.
		if (_SkillEndCount >= _EffectList.Count)
		{
			SkillInitial();
		}
		else
		{
			// The timeout is started at most once per attack, and not after a hit.
			if( !(_StartForceEnd) && !(_OnHit) )
			{
				if (_OnSkill && _SkillTimeCount < _TimeOnSkillCount)
				{
					_StartForceEnd = true;
					StartCoroutine("ForceEndEffect");
				}
			}
		}

		if (_OnSkill)
		{
			_TimeOnSkillCount += Time.deltaTime;
			SkillActiveCheck(_TimeOnSkillCount,false);
		}

		if (_OnHit)
		{
			_TimeOnHitCount += Time.deltaTime;

			// Hit-flagged skill effects and all damage effects are timed from the moment of the
			// hit.
			SkillActiveCheck(_TimeOnHitCount,true);
			DamageEffectHit();
		}
	}

	/// <summary>
	/// Example: effect A has _Hit false, _Time 1.0 and _Delay 0.2; effect B has _Hit true, _Time
	/// 0.5 and _Delay 0.8. Only A's time is summed, giving 1.0. The largest delay (0.8) is added on
	/// the last entry, so _SkillTimeCount is 1.8.
	/// </summary>
	public void OnAtkButton()
	{
		if(!_OnSkill)
		{
			SetPlayerSkill();
			SetDamageEffect();
			character.StartState(_AnimationNames.animation);

			for (int i = 0; i < _EffectList.Count; i++)
			{
				Effect effect = _EffectList[i];

				if (!effect._Hit)
				{
					_SkillTimeCount += effect._Time;
				}

				if (_LongDelayTime < effect._Delay)
				{
					_LongDelayTime = effect._Delay;
				}

				if(i == (_EffectList.Count - 1))
				{
					_SkillTimeCount += _LongDelayTime;
				}
			}

			_OnSkill = true;
		}
	}

	public void OnHit()
	{
		_OnHit = true;
	}

	private void DamageEffectHit()
	{
		foreach(DEffect dEffect in _DEffectList)
		{
			// A zero delay counts as 0.05 s, so the effect appears on the first frame the hit
			// clock reaches 0.05.
			float checkTime = (dEffect._Delay == 0) ? 0.05f : dEffect._Delay;

			if(_TimeOnHitCount >= checkTime && !dEffect._EndEffect)
			{	
				ChangeActiveDE(dEffect,true);
				dEffect._EndEffect = true;
				// The coroutine is started by name, passing the entry along.
				StartCoroutine("EndDEffect",dEffect);
			}
		}
	}

	private IEnumerator EndDEffect(DEffect dEffect)
	{
		yield return new WaitForSeconds(dEffect._Time);
		ChangeActiveDE(dEffect,false);
	}

	private void SkillActiveCheck(float time, bool effectHit)
	{
		foreach(Effect effect in _EffectList)
		{
			float checkTime = (effect._Delay == 0) ? 0.05f : effect._Delay;

			// Each effect fires at most once per attack; _Hit chooses whether it runs on the hit
			// clock or the attack clock.
			if(time >= checkTime && !effect._EndSkill && effect._Hit == effectHit)
			{	
				ChangeActiveSkill(effect,true);
				effect._EndSkill = true;
				StartCoroutine("EndEffect",effect);
			}
		}
	}

	private IEnumerator EndEffect(Effect effect)
	{
		yield return new WaitForSeconds(effect._Time);
		ChangeActiveSkill(effect,false);
		// Once this count reaches _EffectList.Count, UpdateRun resets everything through
		// SkillInitial.
		_SkillEndCount++;
	}

	private IEnumerator ForceEndEffect()
	{
		// A hit arriving during this 0.5 s wait keeps the attack running.
		yield return new WaitForSeconds(0.5f);

		if(!_OnHit)
		{
			SkillInitial();
		}
	}

	private void DestroyPhotonComponent(GameObject prefab)
	{
		//外からブリダムモデルを拾う場合はphotonView破壊する
		if (prefab.GetComponent<NetworkCharacter>())
		{
			Destroy (prefab.GetComponent<NetworkCharacter>());
			Destroy (prefab.GetComponent<PhotonView>());
		}
	}

	/// <summary>
	/// Runs at startup, after all skill effects end and on timeout; it clears every flag, timer and
	/// per-effect marker.
	/// </summary>
	private void SkillInitial()
	{
		_OnSkill = false;
		_OnHit   = false;
		_StartForceEnd = false;
		_TimeOnSkillCount = 0;
		_TimeOnHitCount = 0;
		_SkillEndCount = 0;
		_SkillTimeCount = 0;

		foreach(Effect effect in _EffectList)
		{
			effect._EndSkill = false;

			//Test Player Camera視野に隠せるように
			if (effect._AnimatiorNames.animation.Length > 1 && _Player != null)
			{
				GameObject obj = GetEffectObject(effect);
				obj.SetActive(false);
			}
		}

		foreach(DEffect dEffect in _DEffectList)
		{
			dEffect._EndEffect = false;
		}
	}

	private void SetPlayerSkill()
	{
		if (_Player)
		{
			// Removes the previous attack's instances before creating new ones.
			DeleteSkill(_Player,"weapon");
			DeleteSkill(_Player,"body");

			foreach(Effect effect in _EffectList)
			{
				// Each effect is created inactive at its root's position offset by _AddX and
				// _AddY, keeping the root's z.
				GameObject parent = _Player.transform.Find(GetEffectRootObject(effect)).gameObject;

				if (effect._Prefab != null)
				{
					Vector3 parentPos = parent.transform.position;
					GameObject obj = (GameObject)Instantiate (effect._Prefab,new Vector3(parentPos.x + effect._AddX, parentPos.y + effect._AddY,parentPos.z), Quaternion.identity);
					obj.SetActive(false);
					obj.transform.parent = parent.transform;
				}
				else
				{
					// An empty placeholder named None lets GetEffectObject find something for an
					// effect without a prefab.
					AddNoneObject(parent);
				}
			}
		}
	}

	private void SetDamageEffect()
	{
		// This needs _Enemy to exist, since the dEffect child is looked up under it.
		DeleteSkill(_Enemy,"dEffect");

		if (_DEffectList.Count >= 1)
		{
			Transform parent = GameObject.Find("dEffect").transform;
			Vector3 Pos = parent.position;

			foreach (DEffect dEffect in _DEffectList)
			{
				if(dEffect._Prefab != null)
				{
					GameObject dEffectInstance = (GameObject) Instantiate(dEffect._Prefab,new Vector3(Pos.x + dEffect._AddX, Pos.y + dEffect._AddY,Pos.z),Quaternion.identity);
					dEffectInstance.SetActive(false);
					dEffectInstance.transform.parent = parent;
				}
				else
				{
					AddNoneObject(parent.gameObject);
				}
			}
		}
	}

	private void DeleteSkill(GameObject obj, string goName)
	{
		// Deletes every child of the named object; an object with no children is left alone.
		if (obj.transform.Find(goName).transform.childCount != 0)
		{
			GameObject skill = obj.transform.Find(goName).gameObject;
			
			for (int i=0; i<skill.transform.childCount; i++)
			{
				Destroy(skill.transform.GetChild(i).gameObject);
			}
		}
	}

	private void AddNoneObject(GameObject parent)
	{
		// The placeholder is created inactive, so it never shows.
		GameObject none = new GameObject("None");
		none.SetActive(false);
		none.transform.parent = parent.transform;
	}

	private void ChangeActiveSkill(Effect effect, bool effectState = false)
	{
		GameObject obj = GetEffectObject(effect);

		// A reversed effect is turned -90 degrees about Y, reapplied on every show and hide.
		float direction = (effect._ReverseDirection) ? -90.0f : 0;
		obj.transform.localRotation = Quaternion.Euler(0,direction,0);

		// A state name longer than one character means the effect is driven by its Animator, which
		// is enabled only while shown.
		if (effect._AnimatiorNames.animation.Length > 1)
		{
			Animator anime = obj.GetComponent<Animator>();

			if(effectState)
			{
				obj.SetActive(effectState);
				anime.enabled = true;
				anime.Play(effect._AnimatiorNames.animation);
			}
			else
			{
				anime.enabled = false;
				obj.SetActive(false);
			}
		}
		else
		{
			obj.SetActive(effectState);
		}
	}

	private void ChangeActiveDE(DEffect dEffect, bool effectState = false)
	{
		GameObject dEffectObj = GetDamageEffectObject(dEffect);
		dEffectObj.SetActive(effectState);
	}

	private string GetEffectRootObject(Effect effect)
	{
		return (effect._Body) ? "body" : "weapon";
	}

	private GameObject GetEffectObject(Effect effect)
	{
		// Instances are found by the name Unity gives copies (prefab name plus "(Clone)"); effects
		// sharing a prefab and a root resolve to the first match.
		string effectName = (effect._Prefab == null) ? "None" : effect._Prefab.name + "(Clone)";
		return _Player.transform.Find(GetEffectRootObject(effect)).transform.Find(effectName).gameObject;
	}

	private GameObject GetDamageEffectObject(DEffect dEffect)
	{
		string effectName = (dEffect._Prefab == null) ? "None" : dEffect._Prefab.name + "(Clone)";
		return GameObject.Find("dEffect").transform.Find(effectName).gameObject;
	}

	private void GetAnimations()
	{
		if (_PlayerPrefab)
		{
			// State names come from the prefab asset's StateMachine, not from the spawned
			// instance.
			_Fsm = _PlayerPrefab.transform.GetComponent<StateMachine> ();
			string[] ganimations = new string[_Fsm.states.Count];
			
			for (int i = 0; i < _Fsm.states.Count; i++) {
				ganimations [i] = _Fsm.states [i].stateName;
			}
			
			_AnimationNames.animations = ganimations;
		}
	}

	private void GetAnimatorStates()
	{
	}

	[System.Serializable]
	public class Effect
	{
		public GameObject _Prefab;
		public float _AddX = 0; //Battle Effect Position Control - X
		public float _AddY = 0; //Battle Effect Position Control - Y
		public float _Time = 0;
		public float _Delay = 0;
		public bool _Hit;
		public bool _Body;
		public bool _ReverseDirection;
		public AnimationName _AnimatiorNames = new AnimationName();
		[HideInInspector]
		public bool _EndSkill = false;
	}

	[System.Serializable]
	public class DEffect
	{
		public GameObject _Prefab;
		public float _AddX = 0; //Battle Effect Position Control - X
		public float _AddY = 0; //Battle Effect Position Control - Y
		public float _Time = 0;
		public float _Delay = 0;
		[HideInInspector]
		public bool _EndEffect = false;
	}
}

[System.Serializable]
public class AnimationName
{
	public string animation = string.Empty;
	public string[] animations = new string[1] {string.Empty};
}
