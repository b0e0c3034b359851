/*
 * Tweens an enemy to a point 40% of its movable width ahead in its facing direction, at a random
 * height near the rect's center. Along the way it adds the horizontal distance travelled to the
 * monster events' speed counter. Only the master client drives the move, or any client when the
 * network character component is disabled. onSuccess goes to the tree once the enemy is within 0.1
 * of the point. On disable, the last per-frame movement is stored as the boost move vector.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Move/",
		icon = "Animation",
		description = "T"
	)]
	public class PointBoostAction : CharacterAction
	{
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip="Event to send to the root parent when the condition is met")]
		public FsmEvent onSuccess;

		public float speed = 2f;
		public float stageBoostPercent = 0.4f;

		public Easing.EasingType easingType = Easing.EasingType.easeOutSine;

		float moveX;

		bool isSetWaitPoint = false;
		Vector3 waitPoint;
		float time;
		float prevX;


		public override void OnEnable()
		{
			base.OnEnable();
			isSetWaitPoint = false;

			if (isEnemy == true)
				enemy._MonsterEvents.SpeedCountEnable ();
		}

		public override void OnDisable()
		{
			base.OnDisable();

			if (isEnemy == true) 
			{
				enemy._MonsterEvents._BoostActionParam.move_vector = new Vector3(moveX, 0, 0);
				enemy._MonsterEvents.SpeedCountDisable ();
			}
		}


		public override Status Update()
		{
			var status = base.Update();

			if (PhotonNetwork.isMasterClient == false && enemy.networkCharacter.enabled == true)
				return status;

			if (isSetWaitPoint == false)
			{
				SetWaitPoint ();

				var moveFound = LeanTween.move (enemy.gameObject, waitPoint, time);
				moveFound.setEase (LeanTweenType.easeInOutSine);
			}

			var posX = Mathf.Abs (enemy.transform.position.x);
			//프리 샷 부스트 캔슬시 부스트 데이터도 계산되므로 
			if (isEnemy == true && prevX > 0)
			{
				// Uses absolute x values and scales the frame's change by deltaTime once more.
				// Example: x going from 2.0 to 2.1 at deltaTime 0.02 adds 0.002.
				moveX = Mathf.Abs (posX - prevX) * Time.deltaTime;
				enemy._MonsterEvents.spd_count += moveX;
			}

			prevX = posX;
			if (Vector3.Distance (enemy.transform.position, waitPoint) < 0.1)
			{
				tree.SendEvent (onSuccess.id);
			}


			return status;
		}

		private void SetWaitPoint ()
		{
			// Example: xMin -5, xMax 5 and direction 1 give a width of (5+5)*0.4 = 4; at speed 2
			// the tween lasts 2 s.
			var width = (Mathf.Abs (enemy.movableRect.xMin) + Mathf.Abs (enemy.movableRect.xMax)) * 0.4f * enemy._direction;
			var newX = enemy.transform.position.x + width;

			var deltaY = 0.3f;
			var newY = UnityEngine.Random.Range (enemy.movableRect.center.y - deltaY, enemy.movableRect.center.y + deltaY);
			// The depth (z) copies the chosen y.
			var depValue = newY;

			time = Mathf.Abs (width) / speed;


			isSetWaitPoint = true;
			waitPoint = CameraController.instance.AdjustmentPoint(new Vector3 (newX, newY, depValue));

		}
	}
}
