/*
 * When its counter is zero on enable, builds a random list of attack events: repeatable attacks
 * first, then at most one finish event. Update sends one event from the list per call. When the
 * list is used up, it sends an AttackEventList entry chosen by the last event, clears the list and
 * resets the counter, so the next enable builds a fresh list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/"
	)]
	public class Repeatebly_Selecter : CharacterAction
	{
		public FsmEvent[] _repeatebly_fsm;
		public FsmEvent[] _finish_fsm;
		public FsmEvent[] _end_fsm;

		int _randomSet;
		int _finish_count;
		int _atk_count;

		public bool[] old_atk;
		public List<FsmEvent> _act_fsm;
		bool _finished;
		bool end;

		public override void Awake()
		{
			base.Awake();
		}
		
		public override void OnEnable()
		{
			base.OnEnable();

			if(_atk_count == 0)
			{
				if(_act_fsm == null)
				{
					_act_fsm = new List<FsmEvent>();
				}
				end = false;
				// old_atk marks repeatable attacks already added. It is sized for both arrays, but
				// only the first _repeatebly_fsm.Length entries are used here.
				old_atk = new bool[_repeatebly_fsm.Length + _finish_fsm.Length];
				for(int i=0; i<_repeatebly_fsm.Length + _finish_fsm.Length; i++)
				{
					old_atk[i] = false;
				}
				// Each repeatable attack is added at most once, with a coin flip per pass. The
				// loop ends after two passes that meet already-chosen attacks, so at least two get
				// picked. It is skipped if _repeatebly_fsm is empty.
				while(_finish_count < 2 && _repeatebly_fsm.Length > 0)
				{
					for(int i = 0; i < _repeatebly_fsm.Length; i++)
					{
						if(old_atk[i] == true)
						{
							_finish_count++;
						}
						else
						{
							_randomSet = Random.Range(0, 2);
							if(_randomSet == 0)
							{
								
							}
							else
							{
								_act_fsm.Add(_repeatebly_fsm[i]);
								old_atk[i] = true;
							}
						}
					}
				}
				
				// Each finish event gets a coin flip in order, and the first that wins is added.
				// Example: with two finish events there is a 1/4 chance that none is added.
				for(int i = 0; i < _finish_fsm.Length; i++)
				{
					_randomSet = Random.Range(0, 2);
					if(_randomSet == 0)
					{
						
					}
					else
					{
						_act_fsm.Add(_finish_fsm[i]);
						break;
					}
				}
				// Reset so the next build's loop starts again from zero.
				_finish_count = 0;
			}
		}

		public override void OnDisable()
		{

		}
		
		//enemy's patterns
		public override Status Update()
		{
			if(_atk_count < _act_fsm.Count)
			{
				tree.SendEvent(_act_fsm[_atk_count].id);
			}
			
			// The counter also advances past the last event, so the wrap-up runs one Update later.
			// Example: three events go out at counts 0, 1 and 2, and the wrap-up runs when the
			// count reaches 4.
			_atk_count++;

			if( _act_fsm.Count <= _atk_count - 1)
			{
				for(int i=0; i<_repeatebly_fsm.Length + _finish_fsm.Length; i++)
				{
					old_atk[i] = false;
				}


				for(int i = 0; i < _repeatebly_fsm.Length; i++)
				{
					if(_act_fsm[_act_fsm.Count -1] == _repeatebly_fsm[i])
					{
						// Repeatable index i maps to AttackEventList entry i + 11; finish index j
						// maps to j + 11 + the repeatable count. Example: with two repeatables,
						// finish 0 maps to entry 13.
						tree.SendEvent(DefConst.AttackEventList[i + 11]);
						_act_fsm.Clear();
						_atk_count = 0;
						end = true;
						return Status.Running;
					}
				}
				
				for(int i = 0; i < _finish_fsm.Length; i++)
				{
					if(_act_fsm[_act_fsm.Count -1] == _finish_fsm[i])
					{
						tree.SendEvent(DefConst.AttackEventList[i + 11 + _repeatebly_fsm.Length]);
						_act_fsm.Clear();
						_atk_count = 0;

						end = true;
						return Status.Running;
					}
				}
			}
			
			return Status.Running;
		}
	}

}
