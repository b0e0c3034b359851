/*
 * Moves the enemy toward a random wait point and returns Success each time it arrives, picking the
 * next point at once. Points lie within the main camera's horizontal view and the movable area's
 * vertical span, shrunk by admissionBan plus a margin. Speed is fixed in OnEnable from run or walk
 * speed times _speedFactor. Movement pauses while battleChara._stopMove is set.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	//------------------------------------------------------------------------------------------------  PUBLIC CLASSES  -----

	[NodeInfo(
		category = "Extends/Action/",
		icon     = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
		)]
    public class UnsteadilyMoveAction : CharacterAction
    {
        //---------------------------------------------------------------------------------------  PUBLIC PROPERTIES  ----

		[VariableInfo( tooltip = "The interval time in seconds to wait before execute the child again" )]
        public FsmEvent success;    

        public bool isRun = false;

		public Easing.EasingType easingType = Easing.EasingType.easeInSine;
    
        public float _speedFactor = 1.0f;

        private float _speed;

        public Transform target;

		public Vector2 admissionBan = new Vector2(0,0);

        public Vector3 waitPoint;

        //-------------------------------------------------------------------------------------  CONSTRUCTION / DESTRUCTION  ----

        //---------------------------------------------------------------------------------------------  CONSTRUCTION  ----


        //---------------------------------------------------------------------------------------------  PUBLIC METHODS  ----

/// <summary> The call when the Behaviour is enabled. </summary> 
        public override void OnEnable()
        {
            base.OnEnable();

            if(isRun == true)
            {
                // Computed only here, so later changes to isRun or _speedFactor take effect at the
                // next enable.
                _speed = enemy._runSpeed * _speedFactor;
            }
            else
            {
                _speed = enemy._walkSpeed * _speedFactor;
            }
            
            SetWaitPoint();
        }

/// <summary> A new frame</summary> 
        public override Status Update()
        {
            Status _status = base.Update();

            if (battleChara._stopMove) {
                return _status;
            }

            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, waitPoint, _speed * Time.deltaTime);

			// Arrival is measured in x and y only, with a threshold of 0.5 units.
			if (Vector2.Distance(enemy.transform.position, waitPoint) < 0.5f)
            {
                SetWaitPoint();

				return Status.Success;
			}

            return _status;
        }

        private void SetWaitPoint()
        {
			// まずカメラの範囲にする．
            Bounds _bounds = BackgroundInfo._CurMovableArea;

            // NGUITools.GetWorldCorners lists the corners from bottom-left clockwise, so index 0
            // gives the left edge and index 2 the right edge.
            Vector3[] worldCorners = NGUITools.GetWorldCorners(Camera.main);
            float _leftSide = worldCorners[0].x;
            float _rightSide = worldCorners[2].x;

            float _maxMargin = 0.5f;

            waitPoint.x = UnityEngine.Random.Range(_leftSide + admissionBan.x + _maxMargin, _rightSide - admissionBan.x - _maxMargin);
            // The y range runs from minus the area height up to 0, shrunk at both ends by
            // admissionBan.y plus 0.5. For example, size.y 6 with ban 1 gives [−4.5, −1.5]. The z
            // value of waitPoint is not set here.
            waitPoint.y = UnityEngine.Random.Range(-_bounds.size.y + admissionBan.y + _maxMargin, 0 - admissionBan.y - _maxMargin);

			waitPoint = CameraController.instance.AdjustmentPoint(waitPoint);
        }
    }
}
