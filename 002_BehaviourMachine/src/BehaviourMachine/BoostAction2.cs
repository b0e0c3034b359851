/*
 * Two-axis form of the boost: one eased value moves along the facing x direction and a second,
 * built from Zmove, moves along local Y. Enemies on non-master clients do not move and only report
 * the movement they observe to SpeedCountUpdate. After the time runs out onSuccess is sent every
 * tick. OnDisable can reverse the facing and stores the last move vector in the enemy's
 * _BoostActionParam.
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
    public class BoostAction2 : CharacterAction
    {
        [VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
        public FsmEvent onSuccess;

        private Easing Xeasing;
        private Easing Yeasing;
        private MonsterEvents _events;

        private float count;

        public float time = 1.0f;
        public float Xmove = 0f;
        public float Zmove = 0f;
        public Vector2 duration_spd = new Vector2(0, 0);
        public bool isEndTurn;
        public bool run_after;
        /// <summary>
        /// Scales Xmove and Zmove by the NormalizeVector kept in the enemy's _BoostActionParam.
        /// </summary>
        public bool _inherit_vec;

        Vector3 lastPosiiton;
        Vector3 move_vec;

        public Easing.EasingType easingType = Easing.EasingType.easeOutSine;

        public BoostAction2() { }


        public override void OnEnable()
        {
            base.OnEnable();

            count = time;
            if (isEnemy)
            {
                if (_events == null)
                {
                    _events = enemy._MonsterEvents;
                }
                enemy._MonsterEvents.SpeedCountEnable();
            }

            // Called after count is set, so an override can rely on the countdown already being
            // reset.
            SetEasing();
        }

        public virtual void SetEasing()
        {
            float x = Xmove;
            float z = Zmove;
            if (_inherit_vec && isEnemy)
            {
                x = enemy._MonsterEvents._BoostActionParam.NormalizeVector.x * Xmove;
                // The vector's y component scales the Zmove axis.
                z = enemy._MonsterEvents._BoostActionParam.NormalizeVector.y * Zmove;
            }

            Xeasing = Easing.create(easingType, time, x);
            Yeasing = Easing.create(easingType, time, z);
            if (isEnemy && enemy != null)
            {
                // Starting position for the per-frame movement reported on non-master clients.
                lastPosiiton = enemy.actualPosition;
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();

            if (isEndTurn)
            {
                // Reverses the facing on exit, for example 1 becomes -1.
                character._direction *= -1;
            }

            if (isEnemy)
            {
                // Holds the last frame's vector, or an older value if no frame moved in this
                // activation.
                enemy._MonsterEvents._BoostActionParam.move_vector = move_vec;
                enemy._MonsterEvents.SpeedCountDisable();
            }
        }

        public override Status Update()
        {
            base.Update();

            if (isEnemy && !PhotonNetwork.isMasterClient)
            {
                // Reports the real displacement since the last tick: moving from x 2.0 to 2.1
                // reports 0.1 on x.
                enemy._MonsterEvents.SpeedCountUpdate(enemy.actualPosition - lastPosiiton);
                lastPosiiton = enemy.actualPosition;
                return Status.Running;
            }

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
                move_vec = new Vector3(
                     Xeasing.Update() + (duration_spd.x * Time.deltaTime),
                       Yeasing.Update() + (duration_spd.y * Time.deltaTime),
                        0);

                if (isPlayer)
                {
                    player.transform.AddLocalPositionX(move_vec.x * player._direction * character.motionSpeedRatio.Base);
                    // The Y step is multiplied by both player._direction and character._direction,
                    // and when these are the same ±1 value the product is 1.
                    player.transform.AddLocalPositionY(move_vec.y * player._direction * character._direction * character.motionSpeedRatio.Base);
                }
                else if (isEnemy)
                {
                    // The scaled vector is reported before the enemy is moved.
                    enemy._MonsterEvents.SpeedCountUpdate(move_vec * character.motionSpeedRatio.Base);
                    enemy.transform.AddLocalPositionX(move_vec.x * enemy._direction * character.motionSpeedRatio.Base);
                    enemy.transform.AddLocalPositionY(move_vec.y * enemy._direction * character._direction * character.motionSpeedRatio.Base);
                }

            }
            else if (onSuccess.id != 0)
            {
                owner.root.SendEvent(onSuccess.id);
            }

            return Status.Running;
        }

        /// <summary>
        /// True while either easing reports IsRunning. Both easings are created in SetEasing, so
        /// call this only after OnEnable has run.
        /// </summary>
        public bool MaximumSpeed()
        {
            return Xeasing.IsRunning() || Yeasing.IsRunning();
        }
    }
}
