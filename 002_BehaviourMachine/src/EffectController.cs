/*
 * Runs a one-shot effect. Enabling it restarts the animator's current layer-0 state from the
 * beginning. Each frame it checks whether the animation has finished and every collected child
 * particle system is empty. It then hides the object, or destroys it when _Destrory is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectController : MonoBehaviour
{	
	public Animator _Animator;
	
	public bool _Destrory;
	
	public List<string> _StateList = new List<string>();
	
	public List<ParticleSystem> _ParticleSystemList = new List<ParticleSystem>();
	
	void Start()
	{
		// Start runs after the first OnEnable but before the first Update, so the list is filled
		// before the first end check.
		this._ParticleSystemList.AddRange(this.GetComponentsInChildren<ParticleSystem>());
	}

	void OnEnable()
	{
		if(!this._Animator)
		{
			this._Animator = this.GetComponent<Animator>();
		}
		
		this._Animator.enabled = true;
		
		AnimatorStateInfo info = this._Animator.GetCurrentAnimatorStateInfo(0);
		
		this._Animator.Play(info.nameHash, 0, 0);
	}
	
	void Update()
	{
		bool isPlay = false;
		// A normalizedTime of 1 or more means the state has played through once, so the animator
		// is turned off.
		if(this._Animator
			.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
		{
			isPlay = true;
		}else
		{
			this._Animator.enabled = false;
		}

		if(!isPlay)
		{
			for(int i = 0;i < this._ParticleSystemList.Count;i++ )
			{
				if(this._ParticleSystemList[i].particleCount != 0f)
				{
					isPlay = true;
				}
			}
		}
			
		if(!isPlay){
			this.OnEnd();
		}
	}
	
	void OnEnd()
	{
		if(!this._Destrory)
		{
			this.gameObject.SetActive(false);
		}else
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
