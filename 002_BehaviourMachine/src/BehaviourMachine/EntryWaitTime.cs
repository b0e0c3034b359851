/*
 * Decorator that holds its child until a start delay has passed, then ticks the child once and
 * reports Success. The delay comes from waitTime, or from the enemy's _startWaitTIme when waitTime
 * is zero. Elapsed time is kept in _timer, which Reset and OnDisable clear.
 */
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// Waits an interval of time to tick its child
    /// </summary>
    [NodeInfo(
        category = "Decorator/",
        icon = "UnityEditor.AnimationWindow",
        description = "Waits an interval of time to tick its child")]
    public class EntryWaitTime : DecoratorNode
    {
        [VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
        private FloatVar waitTime = 0;

        private float _timer = 0;
        private EnemyCharacter enemy;

        public EntryWaitTime()
        {
        }

        public override void Reset()
        {
            base.Reset();

            _timer = 0;
            enemy = tree.root.GetComponentInParent<EnemyCharacter>();
        }

        public override void OnDisable()
        {
            base.OnDisable();

            _timer = 0;
        }

        public override Status Update()
        {
            // Reset may run before an enemy can be found above the tree, so the lookup is retried
            // here.
            if (enemy == null)
            {
                enemy = tree.root.GetComponentInParent<EnemyCharacter>();
            }
                    
            if (waitTime == 0)
            {
                waitTime.Value = enemy._startWaitTIme;
            }

            _timer += Time.deltaTime;
            
            // The comparison is strict: with waitTime 1 and deltaTime 0.25, the fourth tick
            // reaches 1.0 and still waits, and the fifth fires at 1.25.
            if (waitTime.Value < _timer)
            {
                _timer = 0;
                // The child's own status is not used; this node returns Success.
                child.OnTick();
                return Status.Success;
            }
            else
            {
                return Status.Running;
            }
        }
    }
}
