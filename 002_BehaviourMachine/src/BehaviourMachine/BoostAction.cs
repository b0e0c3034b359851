/*
 * Pushes the character along its facing x direction for a set time. Each frame it uses the
 * easing's output plus a constant duration_spd rate. After the time runs out it sends onSuccess to
 * the root on every tick. For enemies, it adds the distance moved to MonsterEvents.spd_count
 * between SpeedCountEnable and SpeedCountDisable. It also leaves the last frame's offset in
 * _BoostActionParam.move_vector. Subclasses can change the duration and distance by overriding
 * getTime and getMove.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    /// <summary>
    /// animTime分だけ移動する
    /// </summary>
    [NodeInfo(
        category = "Extends/Move/",
        icon = "Animation",
        description = "T"
        )]
    public class BoostAction : CharacterAction
    {
        [VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
        public FsmEvent onSuccess;


        protected Easing easing;
        protected float count;

        private MonsterEvents _events;

        float move_x;
        public float time = 1.0f;
        public float move = 0f;
        public float duration_spd = 0f;

        public Easing.EasingType easingType = Easing.EasingType.easeOutSine;

        public BoostAction() { }

        public virtual float getTime() { return time; }
        public virtual float getMove() { return move; }


        public override void OnEnable()
        {
            base.OnEnable();

            // count runs down from the duration and decides when moving ends.
            count = getTime();
            // The easing is built from the same duration and the total move, and its Update value
            // is used as each frame's offset.
            easing = Easing.create(easingType, getTime(), getMove());

            if (isEnemy)
            {
                if (_events == null)
                {
                    _events = enemy._MonsterEvents;
                }

                _events.SpeedCountEnable();
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();

            if (isEnemy && _events != null)
            {
                // Stores the last frame's offset, not a speed, for later nodes to read.
                _events._BoostActionParam.move_vector = new Vector3(move_x, 0, 0);
                _events.SpeedCountDisable();
            }
        }

        public override Status Update()
        {
            base.Update();

            // Remote players and enemies on non-master clients neither move nor run down count.
            if (player != null && !player.isMe)
            {
                return Status.Running;
            }

            if (enemy != null && !PhotonNetwork.isMasterClient)
            {
                return Status.Running;
            }

            // Pausing and _stopMove also stop the countdown, so the duration counts only frames
            // with movement.
            if (character.IsPausing())
            {
                return Status.Running;
            }

            if (battleChara._stopMove)
            {
                return Status.Running;
            }

            // animation moveX
            if ((count -= Time.deltaTime) > 0)
            {
                // 挙動５
                move_x = easing.Update() + (duration_spd * Time.deltaTime);

                if (isEnemy)
                {
                    // The absolute value is used, so backward movement also adds to the travelled
                    // amount.
                    _events.spd_count += Mathf.Abs(move_x * character.motionSpeedRatio.Base);
                }

                if (isPlayer)
                {
                    // Players move their actualTransform and other characters their transform;
                    // both are scaled by motion speed and signed by facing.
                    player.actualTransform.AddLocalPositionX(move_x * character.motionSpeedRatio.Base * character._direction);
                }
                else
                {
                    character.transform.AddLocalPositionX(move_x * character.motionSpeedRatio.Base * character._direction);
                }
            }
            else if (onSuccess.id != 0)
            {
                owner.root.SendEvent(onSuccess.id);
            }

            return Status.Running;
        }
    }
}
