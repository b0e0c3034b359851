/*
 * When enabled, sends trueEvent or falseEvent to the tree according to checkBool, going through
 * StateMachineExtention.SendEventMasterOnly when masterOnly is set; it defines no Update of its
 * own.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/", icon = "UnityEditor.AnimationWindow", description = "Waits an interval of time to tick its child")]
	public class BoolEventSelector : CharacterAction
	{
		public BoolVar checkBool;

		public FsmEvent trueEvent;

		public FsmEvent falseEvent;

		public bool masterOnly;

		
		public override void OnEnable()
		{
			base.OnEnable();
			if (this.masterOnly)
			{
				StateMachineExtention.SendEventMasterOnly(base.tree, (!this.checkBool) ? this.falseEvent.id : this.trueEvent.id);
			}
			else
			{
				base.tree.SendEvent((!this.checkBool) ? this.falseEvent.id : this.trueEvent.id);
			}
		}
	}
}
