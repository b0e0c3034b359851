/*
 * Runs three inspector-assigned UnityEvents when Unity enables, updates each frame, or disables
 * this state component.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BehaviourMachine
{

	/// <summary>
	/// An empty menu path keeps this component out of the Add Component menu.
	/// </summary>
	[AddComponentMenu("")]
	public class InternalUnityEventState : InternalStateBehaviour
	{	
		[SerializeField]
		private UnityEvent m_OnEnable;
		[SerializeField]
		private UnityEvent m_Update;
		[SerializeField]
		private UnityEvent m_OnDisable;

		public virtual void OnEnable ()
		{
			m_OnEnable.Invoke ();
		}

		public virtual void Update ()
		{
			m_Update.Invoke ();
		}

		public virtual void OnDisable ()
		{		
			m_OnDisable.Invoke ();
		}

	}

}
