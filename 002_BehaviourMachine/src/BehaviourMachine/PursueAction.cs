/*
 * Moves the tree's object toward a target GameObject, or toward targetPoint when no target is set,
 * using a rect placed relative to self. In diagonal mode it heads straight for the destination,
 * offset by the rect position. Otherwise it moves horizontally at double speed while the
 * destination's y is inside the rect's vertical span, and vertically at base speed when it is not.
 * It always returns Running.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
	)]
	public class PursueAction : ActionNode
	{
		[VariableInfo(requiredField = false, nullLabel = "Use Point")]
		public GameObjectVar target;
		public Vector3Var targetPoint;
		public RectVar rect;
		public FloatVar speed;
		public bool diagonal;
		bool detected;
		
		public override void Reset()
		{
			target =new ConcreteGameObjectVar();
			targetPoint =new ConcreteVector3Var();
			rect = new ConcreteRectVar();
			speed = new ConcreteFloatVar();
		}
		
		public override Status Update()
		{
			var destination = targetPoint.vector2Value;
			if (!target.isNone)
				destination = target.Value.transform.localPosition;

			var tempRect = rect.Value;
			// Mirrors the rect to the left when the destination is to the left. Example: x 1 with
			// width 2 becomes x -3, so it covers -3..-1 instead of 1..3 before being moved to
			// self's position.
			if (self.transform.localPosition.x > destination.x)
				tempRect.x = -(tempRect.width + tempRect.x);
			tempRect.x += self.transform.localPosition.x;
			tempRect.y += self.transform.localPosition.y;

			var tpoint = destination;
			var spt = tempRect.center;
			var hspeed = speed.Value * 2;
			var vspeed = speed.Value;
			var direction = spt.x < tpoint.x? 1 : -1;
			if (diagonal)
				tree.transform.localPosition = Vector2.MoveTowards(tree.transform.localPosition, destination + new Vector2(rect.Value.x * (self.transform.localPosition.x > destination.x ? 1 : -1), rect.Value.y * (self.transform.localPosition.y > destination.y ? 1 : -1)), 2 * speed * Time.deltaTime);
			else if (tempRect.yMin < tpoint.y && tempRect.yMax > tpoint.y)
				tree.transform.AddLocalPositionX(hspeed * Time.deltaTime * direction);
			else
				tree.transform.AddLocalPositionY((tpoint.y > spt.y ? 1 : -1) * vspeed * Time.deltaTime);
			

			return Status.Running;
		}

	}
}
