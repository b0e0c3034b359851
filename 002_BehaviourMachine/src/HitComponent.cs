/*
 * Attack component that attaches itself to a WeaponCollGroup while enabled and receives that
 * group's hits; registering makes the group active. OnHitInternal passes each body to OnHit once
 * per activation. The base OnHit sets _isAtkTarget from jump state and target types, for
 * subclasses to read after calling it.
 */
using System;
using UnityEngine;

public abstract class HitComponent : LordaVik
{
	public WeaponCollGroup _WeaponCollGroup;

	protected bool _isAtkTarget;

	public System.Collections.Generic.List<BodyCollGroup> _BodyCollGroupHitList = new System.Collections.Generic.List<BodyCollGroup>();

	protected virtual void OnEnable()
	{
		this.HitActivate();
	}

	protected virtual void OnDisable()
	{
		this.HitDeactivate();
	}

	public void OnHitInternal(BodyCollGroup aBodyCollGroup)
	{
		if (!this._BodyCollGroupHitList.Contains(aBodyCollGroup))
		{
			this._BodyCollGroupHitList.Add(aBodyCollGroup);
			this.OnHit(aBodyCollGroup);
		}
	}

	public virtual void OnHit(BodyCollGroup aBodyCollGroup)
	{
		bool isJumping = aBodyCollGroup.BattleCharacter._isJump;
		AtkTargetType atkTargetType = this._WeaponCollGroup._AtkTargetType;
		AtkTargetType bodyTargetType = aBodyCollGroup._BodyTargetType;
		// A weapon aimed at the ground misses jumping bodies, and one aimed at jumps misses
		// grounded bodies. A body restricted to one case accepts only weapons restricted to that
		// same case.
		switch (atkTargetType)
		{
		case AtkTargetType.GROUND_ONLY:
			if (isJumping)
			{
				this._isAtkTarget = false;
				return;
			}
			break;
		case AtkTargetType.JUMP_ONLY:
			if (!isJumping)
			{
				this._isAtkTarget = false;
				return;
			}
			break;
		}
		switch (bodyTargetType)
		{
		case AtkTargetType.GROUND_ONLY:
			if (atkTargetType != AtkTargetType.GROUND_ONLY)
			{
				this._isAtkTarget = false;
				return;
			}
			break;
		case AtkTargetType.JUMP_ONLY:
			if (atkTargetType != AtkTargetType.JUMP_ONLY)
			{
				this._isAtkTarget = false;
				return;
			}
			break;
		}
		this._isAtkTarget = true;
	}

	public void HitActivate()
	{
		this._BodyCollGroupHitList.Clear();
		if (this._WeaponCollGroup != null)
		{
			this._WeaponCollGroup._HitComponentList.Add(this);
		}
	}

	public void HitDeactivate()
	{
		if (this._WeaponCollGroup != null)
		{
			this._WeaponCollGroup._HitComponentList.Remove(this);
		}
	}
}
