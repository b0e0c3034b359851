/*
 * Buffers a button press made near the end of an animation clip into a shared blackboard bool, for
 * ButtonInputCheck to consume later. Awake resolves the Animation and creates the flag, OnEnable
 * caches the input group and the button, and Update only ever sets the flag and never clears it.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
	/// <summary>
	/// ButtonInputListener: コンボ入力時間のうち、指定の時間にボタンが押されているか監視.
	/// </summary>
	[NodeInfo(category = "Extends/Condition/Input/")]
	public class ButtonInputListener : CharacterAction {
		public Animation animation;

		public string clipName;


		public float inputTimeSpanFromEnd;

		public ButtonType btnType;

		public Blackboard blackboardRef;

		private UIButton _button;
		private BattleInput _input;
		private string _isPressedFlagKey {
			get { return "is_pressed_flag_"+btnType.ToString(); }
		}

		public override void Awake(){
			base.Awake();
			if(animation == null) {
				animation = tree.transform.GetComponentFromParent<Animation>();
			}
			blackboardRef = (blackboard as Blackboard);

			if(blackboardRef.GetBoolVar(_isPressedFlagKey) == null){
				var isPressedVar = blackboard.AddBoolVar();
				isPressedVar.name = _isPressedFlagKey;
				isPressedVar.Value = false;
			}
		}

		public override void OnEnable() {
	        base.OnEnable();
			if(_input == null) {
				_input = GameObject.FindWithTag("ButtonGroup").GetComponent<BattleInput>();
			}
			if(_button == null) {
				_button = GetButtonObj(_input, btnType);
			}
		}

		public override Status Update() {
	        base.Update();
			if (_input == null || _button == null) {
                return Status.Running;
            }
			BoolVar _isPressed = blackboardRef.GetBoolVar(_isPressedFlagKey);

			AnimationState _state = animation[clipName];
			// With a 1.0 s clip at time 0.7 the remaining time is 0.3, which is inside an
			// inputTimeSpanFromEnd of 0.4, so a press is recorded.
			var remainTime = _state.length - _state.time;
			if(remainTime < inputTimeSpanFromEnd) {
				if(_input.pressed(_button)||_input.KeyDown(_button)) {
					_isPressed.Value = true;
				}
			}
			return Status.Running;
		}

		/// <summary>
		/// Maps a button type to the matching BattleInput button; any other type yields null, which
		/// makes Update return Running without recording anything.
		/// </summary>
		public static UIButton GetButtonObj(BattleInput _input, ButtonType btnType) {
			switch(btnType) {
				case ButtonType.mainAtk:
					return _input._mainAtkBtn;
				case ButtonType.subAtk:
					return _input._subAtkBtn;
				case ButtonType.ex:
					return _input._exBtn;
				case ButtonType.cWeapon:
					return _input._cWeaponBtn;
				case ButtonType.skill:
					return _input._skillBtn;
				default:
					return null;
			}
		}
	}
}
