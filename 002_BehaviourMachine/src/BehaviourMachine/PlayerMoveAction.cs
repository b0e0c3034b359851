/*
 * Moves the local player each frame from joystick or touch input, using a move speed scaled by
 * scene-dependent multipliers and the player's motion ratio. Update picks the input source, shows
 * and rotates the direction arrow, then calls Move or TouchMove, which store the position in
 * _LastPosHistory before moving. In town scenes, and in battle maps with the new movement mode,
 * Block then tests the new position against obstacle and ground layers and falls back toward that
 * stored position. With no input, the node leaves the move state by sending an idle or success
 * event.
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
	public class PlayerMoveAction : CharacterAction
	{
		Pointer _pointer = null;
		TouchPointer _touchPointer = null;

		float _speed = 0;

		public FsmEvent _onSuccess;
		public bool _run = false;

		/// <summary>
		/// Speed multipliers: _revision applies in battle and to every non-local player,
		/// _revision_lobby only to the local player outside battle.
		/// </summary>
		public float _revision = 1f;
		public float _revision_lobby = 1f;
		/// <summary>
		/// Position before the latest Move or TouchMove; Block restores it fully or on one axis.
		/// </summary>
		private Vector2 _LastPosHistory = Vector2.zero;

		public override Status Update()
		{
			// This base status is returned only for non-local players; the local player always
			// gets Running.
			Status x = base.Update();
			if (_run == true)
				_speed = player._MoveSpeed;
			else
				_speed = player._MoveSpeed;

			if (player == PlayerCharacter.LocalPlayer)
			{
				if(UserDataManager._IsBattle == true)
					_speed *= _revision;
				else
					_speed *= _revision_lobby;
			}
			else
			{
				_speed *= _revision;
			}
			// Example: move speed 4, multiplier 1.5 and ratio 0.5 give a final _speed of 3.
			_speed *= player.motionSpeedRatio.Base;

			//조작 플레이어가 변경될 수 있어서 여기서 매번 설정. 

			if( DefConst.usingJoystick == true && _pointer == null)
				_pointer = player._Pointer;

			if( DefConst.usingJoystick == false && _touchPointer == null)
				_touchPointer = SingletonMonoBehaviour<TouchPointer>.instance;

			// Remote players have their speed computed but are not moved by this node.
			if (player != PlayerCharacter.LocalPlayer)
			{
				return x;
			}
					
			// Movement runs when a bot is steering, when the joystick is pressed with input
			// enabled and movement allowed, or whenever a touch pointer exists; otherwise the else
			// branch ends the move.
			if(Bot.isEnable && Bot.moveState!=0 || (!player.dontMove && _pointer != null && _pointer.Pressed && InputManager.instance.isInput == true || _touchPointer != null))
			{
				Vector2 inputSpeed = Vector2.zero;
				if(DefConst.usingJoystick == true)
				{
					inputSpeed = _pointer.Speed;
				}
				else
				{	
					inputSpeed = _touchPointer.Speed;
				}

				if (player._Arrow != null && player.ignoreMovable == false) 
				{
					if (inputSpeed.sqrMagnitude > 0) 
					{
						player._Arrow.SetActive (true);

						if(DefConst.usingJoystick == true)
							player._Arrow.transform.SetEulerAnglesZ (_pointer.angle);
						else
							player._Arrow.transform.SetEulerAnglesZ (_touchPointer._angle);
					}
					else
					{
						player._Arrow.SetActive(false);
					}
				}

				// When the joystick or touch pad object is inactive, the player instead walks
				// toward the joystick pointer's world position when one is set.
				if(Bot.isEnable && Bot.moveState!=0 || ( (_pointer != null && _pointer._joystick.gameObject.activeSelf) || (_touchPointer!=null && _touchPointer.gameObject.activeSelf )))
				{
					// Zero horizontal input keeps the current facing.
					if (inputSpeed.x != 0) 
						player._direction = inputSpeed.x>0 ? 1 : -1;

					if (SceneManager._isTownScene == true || (SceneManager._isBattleMapScene == true && BackgroundInfo.gNewMove == true))
					{
						if(DefConst.usingJoystick == true)
						{
							Move(inputSpeed);
						}
						else
						{
							TouchMove();
						}
						Block(inputSpeed);
					}
					else if(DefConst.usingJoystick == true)
					{
						Move(inputSpeed);
					}
					else
					{
						TouchMove();
					}
				}
				else if (_pointer != null)
				{
					// Dead zones of 0.2 horizontally and 0.4 vertically stop the player once it is
					// near the pointer. The facing comes from the pointer offset, but the step's
					// sign comes from inputSpeed.
					if (Mathf.Abs(_pointer.transform.position.x - player.actualPosition.x) > 0.2f)
					{
						player._direction = _pointer.transform.position.x < player.actualPosition.x ? -1 : 1;

						
						float tempMoveSpeed = _speed * Mathf.Sign(inputSpeed.x) * 0.05f;
						// Multiplying by 60 expresses the step in 60 fps frames, so at 30 fps a
						// frame moves twice as far and speed per second stays the same.
						player.actualTransform.AddPositionX(tempMoveSpeed * Time.deltaTime *60);
						if (player._direction == -1) {
							player._Arrow.transform.SetLocalEulerAnglesY (180f);
						} else {
							player._Arrow.transform.SetLocalEulerAnglesY (0f);
						}
					}
					if (Mathf.Abs(_pointer.transform.position.y - player.actualPosition.y) > 0.4f)
						player.actualTransform.AddPositionY((_speed * 0.025f * Mathf.Sign(inputSpeed.y)) * Time.deltaTime *60);
				}
			}
			else
			{
				if(_pointer != null)
					_pointer._speed = Vector2.zero;
				//walk 상태로 되돌린다. 
				if (player._fsm.GetEnabledStateName().Equals ("move"))
					player._fsm.SendEvent((int)FsmEventId.TO_IDLE);
				else
					tree.root.SendEvent(_onSuccess.id);
			}

			return Status.Running;
		}

		/// <summary>
		/// Treats a point as out of bounds if it overlaps an obstacle collider or has no ground
		/// collider under it. Zero-direction raycasts act as point probes on each layer.
		/// </summary>
		bool OutCheck(Vector2 aPos)
		{
			bool _Block = false;
			int layerMask = 1 << Constants.LAYER_OBSTACLE;
			RaycastHit2D hit = Physics2D.Raycast( new Vector2(aPos.x,aPos.y), Vector2.zero, 100f, layerMask);
			if(hit.collider != null)
			{
				_Block = true;
			}
			layerMask = 1 << Constants.LAYER_GROUND;
			hit = Physics2D.Raycast( new Vector2(aPos.x,aPos.y), Vector2.zero, 100f, layerMask);
			if(hit.collider == null)
			{
				_Block = true;
			}
			return _Block;
		}

		void Block(Vector2 aVec)
		{
			if(OutCheck(player.actualPosition) == true || player._MoveBlock == true)
			{
				Vector2 _NewPos = Vector2.zero;

				float _CurX = player.actualPosition.x;
				float _CurY = player.actualPosition.y;
				float _LastX = _LastPosHistory.x;
				float _LastY = _LastPosHistory.y;
				Vector2 _TempPos = Vector2.zero;

				// First keeps the new X with the old Y, then the old X with the new Y, then the
				// full old position. Example: moving from (1,1) to (2,2) into a wall, the player
				// slides to (2,1) if that point is clear.
				_TempPos = new Vector2(_CurX, _LastY);
				// A set _MoveBlock always reverts the whole step.
				if(player._MoveBlock == true)
				{
					_NewPos = _LastPosHistory;
				}
				else if(OutCheck(_TempPos) == false)
				{
					_NewPos = _TempPos;
				}
				else
				{
					_TempPos = new Vector2(_LastX, _CurY);
					if(OutCheck(_TempPos) == false)
					{
						_NewPos = _TempPos;
					}
					else
					{
						_NewPos = _LastPosHistory;
					}
				}
				player.actualPosition = _NewPos;
			}
		}
		void Move(Vector2 aVec)
		{
			if (player.dontMove == true)
				return;


			_LastPosHistory = player.actualPosition;

			var x = this._speed * aVec.x * 0.05f;
			var deltaTime = Time.deltaTime;
			// In these scenes deltaTime is capped at _MoveFrameLimit frames of 1/60 s, so a long
			// frame can't cause a big jump. A limit of 2 caps it near 0.033 s.
			if (SceneManager._isTownScene == true || SceneManager._isBattleMapScene == true)
			{
				if(deltaTime > 0.016666668f * player._MoveFrameLimit)
					deltaTime = 0.016666668f * player._MoveFrameLimit;
			}
			player.actualTransform.AddPositionX( x * deltaTime *60);
			
			// Vertical steps use half the horizontal factor, 0.025 against 0.05.
			player.actualTransform.AddPositionY( (this._speed * aVec.y * 0.025f ) * deltaTime *60);

			if (player._Arrow != null) {
				player._Arrow.transform.SetLocalEulerAnglesY ( player._direction==-1? 180f : 0f );
			}
		}

		void TouchMove()
		{
			if (player.dontMove == true)
				return;
			

			_LastPosHistory = player.actualPosition;

			// The touch pointer does the actual movement. This method only records history and
			// sets the arrow's facing.
			_touchPointer.MoveUpdate();

			if (player._direction == -1)
			{
				player._Arrow.transform.SetLocalEulerAnglesY ( 180f );
			}
			else
			{
				player._Arrow.transform.SetLocalEulerAnglesY ( 0f );
			}
		}

		public override void OnDisable ()
		{
			base.OnDisable ();

			// Hides the arrow when the node is disabled, so it does not stay visible.
			if (player._Arrow != null) {
				player._Arrow.SetActive (false);
			}
		}
	}
}
