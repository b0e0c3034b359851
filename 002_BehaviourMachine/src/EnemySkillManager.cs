/*
 * Builds an enemy's skill list and drives it. Init loads the skill rows for a skill id and wraps
 * each one in an EnemySkill. CheckAndRunSkills lets each skill decide whether to fire.
 * GetSkillByIdNo finds a skill by its "id_no" key. After it is enabled, the manager waits frame by
 * frame until it is initialized, then creates the skill-start effect once and pins it to the
 * parent's head bone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BehaviourMachine;
using UniRx;

public class EnemySkillManager : MonoBehaviour
{
	[ReadOnlyAttribute]
	public EnemyCharacter _parent;
	
	private bool initialized;
	public bool Initialized {
		get { return this.initialized; }
	}
	
	public IList<MSkillEnemy> _SkillDataList;
	public IList<EnemySkill> _SkillList;
	
    [ReadOnlyAttribute]
    public GameObject skillRunFx = null;
	
	void Awake()
	{
		this.initialized = false;
	}
	
	//初期化
	public void Init( int skillId, EnemyCharacter parent)
	{
		// A repeat Init is ignored. A skill id of zero or less leaves the manager uninitialized.
		if(this.initialized)
		{
			return;
		}
		
		if(skillId <= 0)
		{
			return;
		}

		_parent = parent;
		if(this._parent == null)
		{
			throw new UnityException("EnemySkillManager : Init() : no parent");
		}

		this._SkillDataList = DatabaseHelper.GetMSkillEnemyById(skillId.ToString());
		if(this._SkillDataList == null)
		{
			throw new UnityException("EnemySkillManager : Init() : no skill data list.");
		}
		
		// When the list is empty, _SkillList stays null, so CheckAndRunSkills does nothing.
		if(this._SkillDataList.Count > 0)
		{
			_SkillList = (from sd in _SkillDataList select new EnemySkill(this, sd)).ToList();
		}
		
		this.initialized = true;
	}
	
	void OnEnable()
	{
		System.IDisposable disposable = null;
		
		// Checks every frame. The subscription ends when the object goes inactive or the effect
		// has been built. AddTo also ends it when this component is destroyed.
		disposable = Observable.EveryUpdate().Subscribe(_ =>
		{
			if(!this.gameObject.activeSelf)
			{
				disposable.Dispose();
				return;
			}

			// Logs each frame until Init succeeds.
			if(!this.initialized)
			{
				Debug.LogError("not initialized.");
				return;
			}

			if(this.skillRunFx == null)
			{
				this.skillRunFx = MakeSkillRunFxObj();
				this.AttachBoneFollowerOnRunFx();
				disposable.Dispose();
			}
		})
		.AddTo(this);
	}
	
	GameObject MakeSkillRunFxObj()
	{
		Object rfxobj = SingletonMonoBehaviour<ResourceManager>.instance.getResource("BattleEffect", "BattleEffect/skill_start_boss", false, null);
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate( rfxobj );
		if(obj == null )
		{
			throw new UnityException("Could not load Enemy Skill Run Fx");
		}

		obj.transform.ResetTransform(this.transform);
		obj.SetActive(false);
		
		return obj;
	}

	void AttachBoneFollowerOnRunFx()
	{
		string headBone = Util.GetHeadBoneName(this._parent);
		// The effect follows the head bone's position only, not its rotation or Z.
		BoneFollower bf = this.skillRunFx.AddComponent<BoneFollower>();
		bf.skeletonRenderer = this._parent.skeletonRenderer;
		bf.followBoneRotation = false;
        bf.followZPosition = false;
		bf.boneName = headBone;
		bf.Reset();
	}
	
	public void CheckAndRunSkills()
	{
		if( this._SkillList == null)
		{
			return;
		}
		
		if(this._SkillList.Count > 0)
		{
			for(int i = 0; i < this._SkillList.Count; i++)
			{
				this._SkillList[i].CheckAndRun();
			}
		}
	}

	public EnemySkill GetSkillByIdNo( string skill_id )
	{
		if(this._SkillList.Count > 0)
		{
			// Returns the first skill whose key matches, or null.
			var helper = this._SkillList.Where(skill=>skill.skillId == skill_id );
			if(helper != null)
			{
				return helper.FirstOrDefault();
			}
		}
		
		return null;
	}


}
