/*
 * In joystick mode, succeeds when the local player's joystick is pressed with nonzero speed and
 * movement is not ignored. It then sends _onSuccess to the owner's root, but only if the event id
 * is nonzero and the player may move. In touch mode, or with no player, it returns the base
 * status.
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
	public class PlayerMoveCheck : CharacterAction
	{

		public FsmEvent _onSuccess;
		Pointer _pointer = null;


		public override Status Update()
		{
			Status x = base.Update();
			if (player == null)
				return x;

			if (DefConst.usingJoystick == false)
				return x;
			
			if( _pointer == null)
				_pointer = player._Pointer;

			Vector2 pointerSpeed = Vector2.zero;
			if(_pointer != null)
			{
				pointerSpeed = _pointer.Speed;
			}
			
			if ( player.ignoreMovable == false && (character as PlayerCharacter).isMe == true &&
			    (_pointer != null && _pointer.Pressed == true && pointerSpeed.sqrMagnitude > 0) )
			{
				if(_onSuccess.id != 0 && player.dontMove == false)
					owner.root.SendEvent(_onSuccess.id);
				return Status.Success;
			}

			return x;
		}

	}
}
