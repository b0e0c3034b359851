/*
 * Builds one colour animation state per skeleton slot, keyed by the slot's name. It updates them
 * all each LateUpdateRun and offers set and fade operations by name or for all slots. Every public
 * operation first calls Init, which retries until the SkeletonAnimation and its slots exist. Until
 * then, the calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

[RequireComponent(typeof(SkeletonAnimation))]
public class SlotColorController : DefaultManagedExecInEdit
{
	private SkeletonAnimation skeletonAnimation;
	
	private bool initialized;
	
	/// <summary>
	/// Slots with the same name overwrite each other, and the last one wins.
	/// </summary>
	private Dictionary<string, SlotColorAnimationState> slotColorAnimationStates = new Dictionary<string, SlotColorAnimationState>();
	
	public bool _Update;
	
	protected override void OnValidateEdit ()
	{
		base.OnValidateEdit ();
		// Ticking _Update in the inspector forces a rebuild, then the checkbox clears itself.
		if(this._Update)
		{
			this.initialized = false;
			this.Init();

			this._Update = false;
		}
	}
	
	//Init
	private void Init()
	{
		// Each early return leaves initialized false, so the next call tries again.
		if( !this.initialized )
		{
			this.skeletonAnimation = base.GetComponent<SkeletonAnimation>();
			if(!this.skeletonAnimation)
			{
				return ;
			}
			
			if(this.skeletonAnimation.skeleton == null)
			{
				return ;
			}
			
			if( this.skeletonAnimation.skeleton.slots == null)
			{
				return ;
			}
						
			this.slotColorAnimationStates.Clear();
			foreach(Slot slot in this.skeletonAnimation.skeleton.slots)
			{
				slotColorAnimationStates[slot.data.Name] 
					= new SlotColorAnimationState(slot);
			}

			this.initialized = true;
		}
	}
	
	/// <summary>
	/// Drops all states. The next call rebuilds them from the current skeleton.
	/// </summary>
	public void Reset()
	{
		this.slotColorAnimationStates.Clear();
		this.initialized = false;
	}
	
	protected override void OnEnableRun()
	{
		this.Init();
	}

	protected override void OnDisableRun ()
	{
		// Cancelling ends running fades where they are and fires their callbacks.
		foreach(var p in slotColorAnimationStates)
		{
			p.Value.Cancel();
		}
	}
	
	//スロットアニメ操作
	protected override void LateUpdateRun()
	{
		this.Init();
	
		if(this.initialized)
		{
			if( this.skeletonAnimation.skeleton == null ||
				this.skeletonAnimation.skeleton.slots == null)
			{
				Debug.LogError("_SkeletonAnimation.skeleton or slots is null.");
				return ;
			}

			// Every state updates, but only running fades change colour.
			foreach(var s in this.slotColorAnimationStates)
			{
				s.Value.Update();
			}
		}
	}

	public void SetAlphaAll(float aAlpha, List<string> aExclude=null)
	{
		this.Init();
		
		if(this.initialized)
		{
			// Names are matched against slot names, and excluded slots keep their current colour
			// and animation.
			if(aExclude != null)
			{
				foreach(var p in slotColorAnimationStates)
				{
					if( !aExclude.Contains(p.Key) )
					{
						p.Value.SetAlpha(aAlpha);
					}
				}
			} else
			{
				foreach(var p in slotColorAnimationStates)
				{
					p.Value.SetAlpha(aAlpha);
				}
			}
		}
	}

	public void SetFadeAll(Color to, float time, List<string> aExclude=null)
	{
		this.Init();
		
		if(this.initialized)
		{
			if(aExclude != null)
			{
				foreach(var p in slotColorAnimationStates)
				{
					if( !aExclude.Contains(p.Key) )
					{
						// Fades started in bulk have no finish callback.
						p.Value.StartAnimation(to, time, null);
					}
				}
			} else
			{
				foreach(var p in slotColorAnimationStates)
				{
					p.Value.StartAnimation(to, time, null);
				}
			}			
		}
	}
	
	public void SetAlpha(string aSlotName, float aAlpha)
	{
		this.Init();
		
		if( this.initialized )
		{
			// An unknown slot name is silently ignored.
			if(slotColorAnimationStates.ContainsKey(aSlotName))
			{
				SlotColorAnimationState state = slotColorAnimationStates[aSlotName];
				state.SetAlpha(aAlpha);				
			}
		}
	}
	
	/// <summary>
	/// スロットのカラー変更命令
	/// </summary>
	/// <param name="aSlotName">スロット名.</param>
	/// <param name="to">操作先カラー</param>
	public void SetColor(string aSlotName, Color to)
	{
		this.Init();

		if( this.initialized )
		{
			if(slotColorAnimationStates.ContainsKey(aSlotName))
			{
				SlotColorAnimationState state = slotColorAnimationStates[aSlotName];
				state.SetColor(to);				
			}
		}
	}
	
	public void SetFade(string aSlotName, Color to, float duration, System.Action finishAction=null)
	{
		this.Init();

		if( this.initialized )
		{
			if(slotColorAnimationStates.ContainsKey(aSlotName))
			{
				
				SlotColorAnimationState state = slotColorAnimationStates[aSlotName];
				state.StartAnimation(to, duration, finishAction);	
			}
		}
	}
}
