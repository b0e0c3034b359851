/*
 * Base for attack hitboxes. It registers in the manager list for its HitType while enabled, tests
 * its colliders against a body's, and fans each hit out to its attached HitComponents. It counts
 * as active only while at least one HitComponent is registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class WeaponCollGroup : CollGroup
{
	[SerializeField]
	private WeaponCollGroup.HitType _HitType = WeaponCollGroup.HitType.opponent;

	[SerializeField]
	private AtkType _AtkType;

	public System.Collections.Generic.List<HitComponent> _HitComponentList = new System.Collections.Generic.List<HitComponent>();

	[NonSerialized]
	public Vector3 _HitPos;

	public BattleDamageType _HitEffect = BattleDamageType.slashed;

	public AtkTargetType _AtkTargetType;

	public List<BodyCollGroup> _IgnoreList = new List<BodyCollGroup>();

	public enum HitType
	{
		opponent,
		friend,
		opponent_friend
	}

	protected abstract List<WeaponCollGroup> managedList { get; }

	public bool isActive
	{
		get
		{
			return this._HitComponentList.Count != 0;
		}
	}

	public WeaponCollGroup.HitType hitType
	{
		get
		{
			return this._HitType;
		}
		// Changing the type moves the group from the old type's list to the new one's; setting the
		// same value does nothing.
		set
		{
			if (this._HitType == value)
			{
				return;
			}
			this.managedList.Remove(this);
			this._HitType = value;
			this.managedList.Add(this);
		}
	}

	public AtkType atkType
	{
		get
		{
			return this._AtkType;
		}
		set
		{
			if (this._AtkType == value)
			{
				return;
			}
			this._AtkType = value;
		}
	}

	public abstract BattleCharacter _BattleCharacter { get; }

	/// <summary>
	/// Clamps each axis of lhs to rhs, giving the box both share.
	/// </summary>
	private static Bounds MakeIntersection(Bounds lhs, Bounds rhs)
	{
		Vector3 min = lhs.min;
		Vector3 max = lhs.max;
		Vector3 min2 = rhs.min;
		Vector3 max2 = rhs.max;
		if (min.x < min2.x)
		{
			min.x = min2.x;
		}
		if (min.y < min2.y)
		{
			min.y = min2.y;
		}
		if (min.z < min2.z)
		{
			min.z = min2.z;
		}
		if (max.x > max2.x)
		{
			max.x = max2.x;
		}
		if (max.y > max2.y)
		{
			max.y = max2.y;
		}
		if (max.z > max2.z)
		{
			max.z = max2.z;
		}
		Bounds result = default(Bounds);
		result.SetMinMax(min, max);
		return result;
	}

	public bool HitCheck(BodyCollGroup aBodyCollGroup)
	{
		if (!this.isActive)
		{
			return false;
		}
		for (int i = 0; i < this._CollList.Count; i++)
		{
			for (int j = 0; j < aBodyCollGroup._CollList.Count; j++)
			{
				// The first overlapping pair in list order wins. _HitPos becomes the centre of
				// their shared box, with z added to y and z lowered by 1: centre (2, 1, 3) gives
				// (2, 4, 2).
				if (this._CollList[i].HitCheck(aBodyCollGroup._CollList[j]))
				{
					this._HitPos = WeaponCollGroup.MakeIntersection(this._CollList[i].bounds, aBodyCollGroup._CollList[j].bounds).center;
					this._HitPos.y += this._HitPos.z;
					this._HitPos.z -= 1f;
					return true;
				}
			}
		}
		return false;
	}

	public virtual void OnHit(BodyCollGroup aBodyCollGroup)
	{
		// Each attached component filters repeat hits itself through OnHitInternal.
		for (int i = 0; i < this._HitComponentList.Count; i++)
		{
			this._HitComponentList[i].OnHitInternal(aBodyCollGroup);
		}
	}

	protected virtual void OnEnable()
	{
		this.managedList.Add(this);
	}

	protected virtual void OnDisable()
	{
		this.managedList.Remove(this);
	}
}
