using UnityEngine;

namespace BehaviourMachine
{
	/// <summary>
	/// Contains the variables of a transition. A transition describes both the destination state
	/// and the condition/event required to be triggered/processed. A transition belongs to a state (parent owner).
	/// </summary>
	[System.Serializable]
	public class StateTransition
	{
		/// <summary>
		/// The destination of this transition.
		/// </summary>
		[SerializeField, HideInInspector]
		private InternalStateBehaviour m_Destination;
		
		/// <summary>
		/// ID of the condition/event.
		/// </summary>
		[HideInInspector, SerializeField]
		private int m_EventID;
		
		/// <summary>
		/// The destination of this transition.
		/// </summary>
		public InternalStateBehaviour destination {
			get {
				return m_Destination;
			}
			// Assigning an AnyState is silently ignored and the previous destination stays, while
			// null is stored and clears it.
			set {
				// An AnyState is never stored as a destination
				if (!(value is InternalAnyState))
					m_Destination = value;
			}
		}
		
		/// <summary>
		/// ID of the condition/event.
		/// </summary>
		public int eventID {
			get {
				return m_EventID;
			}
			// Any int is accepted as given; nothing here checks that it matches an existing event.
			set {
				m_EventID = value;
			}
		}
	
	}
}
