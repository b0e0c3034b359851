/*
 * Waits for a button press within waitTime seconds and turns it into an FSM event on the tree's
 * root. The press is stored in a blackboard bool named from the button type, the same key that
 * ButtonInputListener writes, so a press buffered during an earlier combo window is consumed at
 * once in OnEnable. Only the local player sends events or clears the flag. OnEnable must run
 * before Update, because it resolves the blackboard, input and button that Update reads.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
	/// <summary>
	/// ButtonInputCheck: ボタンが押されているかを確認(Update).
	/// </summary>
	[NodeInfo(category = "Extends/Condition/Input/")]
	public class ButtonInputCheck : CharacterAction {
		/// <summary>
		/// The event to send when the input value evaluates to true.
		/// </summary>
		public FsmEvent onPressed;
		
		/// <summary>
		/// The event to send when the input value evaluates to false.
		/// </summary>
		public FsmEvent onNotPressed;

		public float waitTime = -1f;

		public Blackboard blackboardRef;

		public bool isUpPressed;

		private float _timeCount;

		public ButtonType btnType;
		private UIButton _button;
		private BattleInput _input;

		private bool _failure;

		private string _isPressedFlagKey {
			get { return "is_pressed_flag_"+GetButtonType().ToString(); }
		}

		/// <summary>
		/// Virtual so a subclass can choose the button, which also changes the blackboard key.
		/// </summary>
		public virtual ButtonType GetButtonType() {
			return btnType;
		}

		public override void Reset(){
			base.Reset();
				blackboardRef = (blackboard as Blackboard);
			
			if(blackboardRef.GetBoolVar(_isPressedFlagKey) == null){
				var isPressedVar = blackboard.AddBoolVar();
				isPressedVar.name = _isPressedFlagKey;
				isPressedVar.Value = false;
			}
		}
		
		public override void OnEnable() {
	        base.OnEnable();
			_failure = false;
			Reset();
			_timeCount = 0f;
			var _isPressed = blackboardRef.GetBoolVar(_isPressedFlagKey);
			// A buffered press fires immediately; _failure stays false, so Update keeps polling
			// afterwards.
			if(_isPressed != null && onPressed.id != 0 && _isPressed.Value){
				if(player == PlayerCharacter.LocalPlayer) {
					owner.root.SendEvent(onPressed.id);
				}
				_isPressed.Value = false;
				if(_input == null) {
					_input = GameObject.FindWithTag("ButtonGroup").GetComponent<BattleInput>();
				}
				_button = ButtonInputListener.GetButtonObj(_input, GetButtonType());
				return;

			}

			// With no wait window the node reports not pressed and fails on its first Update.
			if(waitTime <= 0f){
				if(onNotPressed.id != 0 && player == PlayerCharacter.LocalPlayer) {
					owner.root.SendEvent(onNotPressed.id);
				}
				_failure = true;
				return;
			}
			if(_input == null) {
				_input = GameObject.FindWithTag("ButtonGroup").GetComponent<BattleInput>();
			}
			_button = ButtonInputListener.GetButtonObj(_input, GetButtonType());
		}

		public override Status Update() {
			if(_failure) {
				return Status.Failure;
			}
	        base.Update();
			var _isPressed = blackboardRef.GetBoolVar(_isPressedFlagKey);

			if(_input.pressed(_button)||_input.KeyPress(_button)) {
				_isPressed.Value = true;
			}

			if(onPressed.id != 0 && _isPressed.Value){
				if(player == PlayerCharacter.LocalPlayer) {
					// Pressing attack for the weapon not in hand sends the weapon-change event
					// instead: TO_ATTACK while the main weapon is not equipped, or TO_SUB_ATTACK
					// while it is.
					if((onPressed.id == (int)FsmEventId.TO_ATTACK && !player._PlayerEvents._isMainEquiped) || (onPressed.id == (int)FsmEventId.TO_SUB_ATTACK && player._PlayerEvents._isMainEquiped)) {
						owner.root.SendEvent((int)FsmEventId.TO_CHANGE_WEAPON);
					} else {
						owner.root.SendEvent(onPressed.id);
					}
					_isPressed.Value = false;
				}
			} else {
				if(_timeCount < waitTime){
					_timeCount += Time.deltaTime;
					// With waitTime 0.5 and frames of 0.2 s, the count goes 0.2, 0.4, 0.6 and
					// fails on the third frame; for a non-local player it stops counting and keeps
					// returning Running.
					if(_timeCount > waitTime){
						if(player == PlayerCharacter.LocalPlayer) {
							if(onNotPressed.id != 0) {
								owner.root.SendEvent(onNotPressed.id);
							}
							return Status.Failure;
						}
					}
				}
			}
			return Status.Running;
		}
	}
}
