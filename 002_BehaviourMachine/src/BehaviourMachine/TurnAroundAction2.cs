/*
 * Keeps an enemy facing its current target with hysteresis. Facing is first set by which side the
 * target is on, then flips only after the target moves more than thresholdX past the enemy on the
 * other side. Checks happen at most every 0.2 seconds, only after the initial wait, and only where
 * the enemy is not following network sync.
 */
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/"
    )]
    public class TurnAroundAction2 : CharacterAction
    {
		private UnityEngine.Transform target;
        private bool _Init = false;
        private bool _Dir = false;
        private float _timer = 0.0f;
        public float thresholdX = 1.0f;

        public TurnAroundAction2()
        {
        }

        public override void OnEnable()
        {
            // Resetting _Init makes the next check choose facing from scratch; the timer keeps its
            // value.
            _Init = false;
        }

        public override Status Update()
        {
            Status status = base.Update();
            
            // The target follows enemy._target whenever that changes; a cleared enemy target
            // leaves the previous one in place.
            if (enemy._target != null && target != enemy._target.transform)
            {
                target = enemy._target.transform;
            }
            if (target == null)
            {
                return status;
            }
            Turn();

            return status;
        }

        private void Turn()
        {
            if (SingletonMonoBehaviour<StageManager>.instance._InitialWaitState || (PhotonNetwork.isMasterClient == false && enemy.networkCharacter.enabled))
            {
                return;
            }
            // Time accumulates until it reaches 0.2, and the turning check runs on the call after
            // that.
            if (_timer < 0.2f)
            {
                _timer += UnityEngine.Time.deltaTime;
                return;
            }
            _timer = 0.0f;
            if (_Init == false)
            {
                if (target.position.x < self.transform.position.x)
                {
                    enemy._direction = -1;
                    _Dir = false;
                }
                else
                {
                    enemy._direction = 1;
                    _Dir = true;
                }

                _Init = true;
            }

            if (_Dir)
            {
                // E.g. with self x 5 and thresholdX 1, an enemy facing right flips left only once
                // the target drops below x 4.
                if (target.position.x < self.transform.position.x - thresholdX)
                {
                    enemy._direction = -1;
                    _Dir = false;
                }
            }
            else
            {
                if (target.position.x > self.transform.position.x + thresholdX)
                {
                    enemy._direction = 1;
                    _Dir = true;
                }
            }
        }
    }
}
