/*
 * Three enemy nodes. RandomAction turns the character to face the monster events' jump target
 * every frame. RandomTargetSelectAction, on the master client only, picks a random player from the
 * battle list as the enemy's target each frame. RandomTransitionAction, also on the master client,
 * rolls a chance from Persent as a percentage and sends positive or negative to the tree or the
 * owner's root.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Enemy/"
	)]
	public class RandomAction : CharacterAction
	{
		public MonsterEvents _events = null;
		public float Persent = 1f;

		public override void OnEnable()
		{
			base.OnEnable ();
			// Filled in on first enable; a value set beforehand is kept.
			if (_events == null)
				_events = enemy._MonsterEvents;
		}

		public override Status Update()
		{
			var result = base.Update ();
			CheckRandom();
			return result;
		}
		protected virtual void CheckRandom()
		{
			if (_events._Jumptarget.x > enemy.transform.position.x) {
				character._direction = 1;
			} else if (_events._Jumptarget.x == enemy.transform.position.x) {
				//기존 방향 유지하기
			} else {
				character._direction = -1;
			}
		}
	}

	[NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
	)]
	public class RandomTargetSelectAction : CharacterAction
	{
		public GameObject target;
		public string tag = "Player";
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Reset()
		{
			base.Reset();
			tag = "Player";
		}
		
		public override Status Update()
		{
			if(PhotonNetwork.isMasterClient == true)
			{
				RandomSelect();
			}
			return Status.Running;
		}

		private void RandomSelect()
		{
			// Range with int bounds excludes the maximum, so the index is always valid for a
			// non-empty list. An empty list keeps the current target.
			if(BattleCharacterList.players.Count == 0)
				return;
			int index = UnityEngine.Random.Range(0, BattleCharacterList.players.Count);
			if(BattleCharacterList.players[index] != null)
			{
				enemy._target = BattleCharacterList.players[index].gameObject;
			}
		}
	}

	[NodeInfo(
		category = "Extends/Enemy/"
	)]
	public class RandomTransitionAction : CharacterAction
	{
		public HitBox _hit;
		public FsmEvent positive;
		public FsmEvent negative;
		
		public bool isParent = false;
		public float Persent = 1f;
		
		public override void OnEnable ()
		{
			base.OnEnable ();
		}

		public override Status Update()
		{
			var result = base.Update ();
			if(PhotonNetwork.isMasterClient == true)
				CheckRandom();
			return result;
		}
		protected virtual void CheckRandom()
		{
			var eventResult = negative;
			// Example: Persent 25 gives a 0.25 threshold, so about a quarter of the rolls pass.
			var _rand = UnityEngine.Random.Range(0, 1f);
			if (_rand < (Persent / 100f))
			{
				if( null == _hit )
					eventResult = positive;
				else
				{
					// With a hit box set, positive also needs the enemy target's position to pass
					// HitCheck.
					if (_hit.HitCheck(enemy._target.transform.position) )
					{
						eventResult = positive;
					}
				}
			}
			// isParent sends to this node's tree; otherwise the event goes to the owner's root.
			if (isParent == true)
				tree.SendEvent(eventResult.id);
			else
				owner.root.SendEvent(eventResult.id);
		}
	}
	
}
