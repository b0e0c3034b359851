/*
 * Turns presses of an on-screen button into magic events. A short tap adds an element, and a hold
 * longer than _keyDownTime fires the spell. Reset hooks the tree's disable so the button is
 * switched off when the tree stops. Update re-enables the button each tick, times how long it is
 * held and decides what to do on release. The decision reads the player's _eCount element count,
 * which PlayerMagicExShot sets back to zero after firing.
 */
using UnityEngine;

namespace BehaviourMachine {
	[NodeInfo(
		category = "Condition/Input/",
		icon = "Keyboard",
		description = "Returns Success while the user holds down the \"Key Code\"; otherwise returns Failure"
	)]
	public class MagicAttack : ConditionNode {

        private ButtonPrefabStorage _Button;

        public ButtonPrefabStorage button
        {
            get
            {
                // The component lookup is cached on first success; if _ButtonVar later points at
                // another object, the cached component is still returned.
                if (_ButtonVar.Value == null)
                {
                    return null;
                }
                if (_Button == null)
                {
                    _Button = _ButtonVar.Value.GetComponent<ButtonPrefabStorage>();
                }
                return _Button;
            }
        }

        /// <summary>
        /// 8/21 11:03 押したときに送るイベント
        /// </summary>
        public FsmEvent _shortPress;
        /// <summary>
        /// Events with id 0 are treated as unassigned and lead to Failure instead of being sent.
        /// </summary>
        public FsmEvent _longPress;
        /// <summary>
        /// 長押しの時間
        /// </summary>
        public float _keyDownTime;
        /// <summary>
        /// Seconds the button has been held in the current press; zero means no press is waiting to
        /// be judged.
        /// </summary>
        private float _time;

        public GameObjectVar _ButtonVar;

        private bool _isStart;
        /// <summary>
        /// ボタンを押しているか
        /// </summary>
        private bool _pressed;
        /// <summary>
        /// 魔法を変形させれる最大回数
        /// </summary>
        public int _maxElement = 3;

        private PlayerCharacter _player;

        public override void Reset()
        {
            base.Reset();
            _ButtonVar = new ConcreteGameObjectVar();
            _isStart = false;
            _pressed = false;

            // Hooks the tree's disable so the button is switched off whenever the tree stops.
            tree.onDisable += OnDiaable;
        }

        /// <summary>
        /// ツリーがキャンセルされた時に、ボタンを非活性にする
        /// </summary>
        private void OnDiaable()
        {
            if(button != null && button._UIButton != null)
            {
                button._UIButton.isEnabled = false;
            }
        }

        public override Status Update()
        {
            Status _status = Status.Running;
            
            // Without a bound button the node stays Running and does nothing else.
            if (button == null || button._UIButton == null)
            {
                return _status;
            }

            if (_player == null)
            {
                // Looked up once from the tree's parents; the release branch below reads its
                // element count.
                _player = tree.GetComponentInParent<PlayerCharacter>();
            }

            if (button != null && button._UIButton != null)
            {
                button._UIButton.isEnabled = true;
            }

            if (!_isStart)
            {
                _isStart = true;
                _time = 0f;
            }

            // While the button is down the node returns Running and only accumulates time.
            if (button.Pressed)
            {
                _time += Time.deltaTime;
                _pressed = true;
            }
            else
            {
                _pressed = false;
            }
            
            // A release is detected as not pressed with time still accumulated; _time is zeroed
            // afterwards, so each press is judged once.
            if (!_pressed && _time > 0f)
            {
                int _type = _player._eCount;
                // Example: with _keyDownTime 0.5, a 0.8 s hold takes this long-press branch and a
                // 0.3 s tap takes the short-press branch.
                if (_time > _keyDownTime)
                {
                    if (_longPress.id != 0)
                    {
                        // A long press with no elements collected fails instead of firing.
                        if (_type > 0)
                        {
                            _status = StartAttack();
                        }
                        else
                        {
                            _status = Status.Failure;
                        }
                    }
                    else
                    {
                        _status = Status.Failure;
                    }
                }
                else
                {
                    // Taps add elements until _eCount reaches _maxElement. At exactly the maximum
                    // (3 by default) a tap fires the spell like a long press, and above it the tap
                    // fails.
                    if (_shortPress.id != 0 && _type < _maxElement)
                    {
                        owner.root.SendEvent(_shortPress.id);
                        _status = Status.Success;
                    }
                    else if (_type == _maxElement)
                    {
                        _status = StartAttack();
                    }
                    else
                    {
                        _status = Status.Failure;
                    }
                }
                _time = 0f;
            }
            return _status;
        }

        /// <summary>
        /// 8/31 10:10 現時点の要素数で魔法を発射する関数
        /// </summary>
        /// <returns></returns>
        private Status StartAttack()
        {
            // Fires with the long-press event, so both the hold path and the full-element tap path
            // send the same event.
            owner.root.SendEvent(_longPress.id);
            return Status.Success;
        }
    }
}
