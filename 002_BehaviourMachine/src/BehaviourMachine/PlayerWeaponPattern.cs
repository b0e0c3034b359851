/*
 * When enabled for the local player, clears every attack button's pressed flag on the blackboard,
 * then sends the pattern event that matches the current weapon chain count. Update reports Success
 * once that has happened.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
		)]
	public class PlayerWeaponPattern : CharacterAction
	{
		public FsmEvent[] Patterns_Event;
		bool _suceeded;
		
		
		public override void OnDisable()
		{
			base.OnDisable();
		}
		
		public override void OnEnable()
		{
			base.OnEnable();
			
			if (player != PlayerCharacter.LocalPlayer)
				return;

			var bb = blackboard as Blackboard;
			foreach(var attackButtonStruct in AttackButtonCheck.AttackButtonList)
			{
				var keyName = AttackButtonCheck._PressedFlagKey(attackButtonStruct.buttonType);
				var flag = bb.GetBoolVar(keyName);
				if(flag != null)
				{
					flag.Value = false;
				}
			}

			// The chain count is one-based and clamped to the array. Example: count 0 or 1 selects
			// index 0; count 5 with three patterns selects index 2.
			var CurCnt = player._CurrentWeaponChainCount - 1;
			if (CurCnt < 0)
				CurCnt = 0;

			if (CurCnt >= Patterns_Event.Length)
				CurCnt = Patterns_Event.Length - 1;

			tree.SendEvent(Patterns_Event[CurCnt].id);

			_suceeded = true;
		}
		
		public override Status Update()
		{
			// For a non-local player, OnEnable returns before setting this flag.
			if (_suceeded == true)
				return Status.Success;
			else
				return Status.Failure;
		}
	}
}
