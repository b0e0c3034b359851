/*
 * Each time the node is enabled, copies its _isJump value onto the character's _isJump flag.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[Serializable]
	[NodeInfo(category = "Extends/Action/", icon = "Animation", description = "T")]
	public class ChangeIsJump : CharacterAction
	{
		private bool _isJump;

		
		public override void OnEnable()
		{
			base.OnEnable();
			base.character._isJump = this._isJump;
		}
	}
}
