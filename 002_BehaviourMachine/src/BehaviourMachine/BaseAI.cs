/*
 * Per-tick decision node for enemies. It sends TO_IDLE while the AI is disabled or the enemy
 * manager forces a stop, leaves decisions to the master client whenever the networkCharacter
 * component is enabled, then runs BeforeCheck and, if that passes, SelectEvent, which gathers hit
 * boxes that reach the target and asks _hitSelector or _nonHitSelector for the event to send.
 * Virtual hooks let subclasses skip boxes, change hit results, replace the chosen event or add
 * checks; the base versions change nothing. Update returns Running in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BehaviourMachine
{
	[Serializable]
	[NodeInfo(category = "Extends/AI/", icon = "Animation", description = "T")]
	public class BaseAI : CharacterAction
	{
		/// <summary>
		/// True sends events to the character's own FSM, false to this node's tree.
		/// </summary>
		public bool _isSendTopFsm = true;

		public HitBox[] _HitBoxes;

		public EventRandomSelect _hitSelector;

		public EventRandomSelect _nonHitSelector;

		/// <summary>
		/// Carries HitCheck's result into AddHitCheck for the box being tested.
		/// </summary>
		protected bool _hitCheck;

		
		public override Status Update()
		{
			if (this.enemy.AIDisable || (SingletonMonoBehaviour<EnemyManager>.hasInstance && SingletonMonoBehaviour<EnemyManager>.instance.isForceStop))
			{
				this.SendEvent(FsmEventId.TO_IDLE);
				return Status.Running;
			}
			if (!PhotonNetwork.isMasterClient && this.enemy.networkCharacter.enabled)
			{
				return Status.Running;
			}
			base.Update();
			if (this.BeforeCheck())
			{
				this.SelectEvent();
			}
			return Status.Running;
		}

		protected virtual bool BeforeCheck()
		{
			if (TutorialBattleStage.instance && !TutorialBattleStage.instance.isBattleStart)
			{
				return false;
			}
			if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance && !SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart)
			{
				return false;
			}
			// Any freezing, electrification or paralysis status moves the FSM to TO_FREEZING and
			// skips the decision.
			foreach (BadStatusType badStatusType in (this.character as BattleCharacter)._BadStatusTypeList)
			{
				switch (badStatusType)
				{
				case BadStatusType.freezing:
				case BadStatusType.electrification:
				case BadStatusType.paralysis:
					this.SendEvent(FsmEventId.TO_FREEZING);
					return false;
				}
			}
			// With no target there is nothing to aim hit boxes at, so the enemy goes idle.
			if (this.enemy._target == null)
			{
				this.SendEvent(FsmEventId.TO_IDLE);
				return false;
			}
			return this.AfterCheck();
		}

		protected virtual void SelectEvent()
		{
			Dictionary<int, bool> dictionary = new Dictionary<int, bool>();
			foreach (HitBox hitBox in this._HitBoxes)
			{
				if (!this.CheckHitBox(hitBox))
				{
					// HitCheck's result is stored first so the base AddHitCheck, which returns
					// _hitCheck, passes it through unchanged.
					this._hitCheck = hitBox.HitCheck(this.enemy._target.transform.position);
					this._hitCheck = this.AddHitCheck(hitBox);
					if (this._hitCheck)
					{
						// Only boxes that hit are added, keyed by _AttackNum; two hitting boxes
						// with the same number would make Dictionary.Add throw.
						dictionary.Add(hitBox._AttackNum, this._hitCheck);
					}
				}
			}
			FsmEventId fsmEventId = FsmEventId.NONE;
			// Every stored value is true, so this is the same as the dictionary being non-empty.
			if (dictionary.Count((KeyValuePair<int, bool> p) => p.Value == true) > 0)
			{
				fsmEventId = this._hitSelector.GetSelectedEvent(dictionary, this.enemy);
			}
			else
			{
				fsmEventId = this._nonHitSelector.GetSelectedEvent(dictionary, this.enemy);
			}
			if (this.CheckEventID(fsmEventId))
			{
				// Base CheckEventID returns false, so this random swap only happens in subclasses;
				// Range(0, 3) yields 0, 1 or 2.
				int choice = UnityEngine.Random.Range(0, 3);
				if (choice == 0)
				{
					fsmEventId = FsmEventId.TO_WALK;
				}
				else if (choice == 1)
				{
					fsmEventId = FsmEventId.TO_RUN;
				}
				else
				{
					fsmEventId = FsmEventId.TO_IDLE;
				}
			}
			fsmEventId = this.InterRuptSendEventID(fsmEventId);
			this.SendEvent(fsmEventId);
		}

		protected virtual bool CheckHitBox(HitBox box)
		{
			return false;
		}

		protected virtual bool CheckEventID(FsmEventId eventid)
		{
			return false;
		}

		protected virtual FsmEventId InterRuptSendEventID(FsmEventId eventid)
		{
			return eventid;
		}

		protected void SendEvent(FsmEventId fsmEventId)
		{
			if (this._isSendTopFsm)
			{
				this.character._fsm.SendEvent((int)fsmEventId);
			}
			else
			{
				base.tree.SendEvent((int)fsmEventId);
			}
		}

		protected virtual bool AfterCheck()
		{
			return true;
		}

		protected virtual bool AddHitCheck(HitBox hitbox)
		{
			return this._hitCheck;
		}
	}
}
