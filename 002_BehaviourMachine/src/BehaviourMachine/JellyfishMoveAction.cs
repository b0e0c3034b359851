/*
 * Moves the enemy toward a random point inside the current movable area. It reports Success and
 * picks a new point each time it gets close. OnEnable fixes the speed and the first point. Update
 * then steps toward that point each frame, unless the character is told to stop moving.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Action/",
		icon = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
	)]
	public class JellyfishMoveAction : CharacterAction
	{
		[VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
        public FsmEvent success;

        public bool isRun = false;

        private float _speed;
        
        public Transform target;
        public Vector3 waitPoint;

        public Easing.EasingType easingType = Easing.EasingType.easeInSine;

        public float _speedFactor = 1;
        
        public override void OnEnable()
        {
            base.OnEnable();
            // The speed is computed once per enable, so changing isRun or _speedFactor while the
            // node runs has no effect until the next enable.
            if (isRun)
            {
                _speed = enemy._runSpeed * _speedFactor;
            }
            else
            {
                _speed = enemy._walkSpeed * _speedFactor;
            }
            SetWaitPoint();
        }

		public override Status Update()
		{
            base.Update();
            // While movement is stopped the node stays Running and keeps its current point.
            if (battleChara._stopMove == true) return Status.Running;
            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, waitPoint, _speed * Time.deltaTime);
            // The 3-unit arrival radius is wide, so Success can come well before the point is
            // actually reached.
            if (Vector3.Distance(enemy.transform.position, waitPoint) < 3f)
            {
                SetWaitPoint();
                return Status.Success;
            }
            return Status.Running;
        }

        private void SetWaitPoint()
        {
            Bounds _area = BackgroundInfo._CurMovableArea;
            // The point is kept 0.5 units inside each edge; for example, an area spanning x 0..10
            // gives an x between 0.5 and 9.5. Only X and Y are set, and Z keeps its previous
            // value.
            float _waitPos = 0.5f;
            waitPoint.x = UnityEngine.Random.Range(_area.min.x + _waitPos, _area.max.x - _waitPos);
            waitPoint.y = UnityEngine.Random.Range(_area.min.y + _waitPos, _area.max.y - _waitPos);
        }
    }
}
