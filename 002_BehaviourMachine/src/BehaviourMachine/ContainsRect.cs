/*
 * Condition node that tests whether a point lies inside a rectangle placed relative to this
 * object, and ticks a child depending on the result. The point is the target's local position when
 * a target is set, otherwise targetPoint. When the point is inside, the first child runs; when it
 * is outside, the second child runs if there is one. If no child is chosen, the node returns
 * Running.
 */
using UnityEngine;
using BehaviourMachine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Condition/",
		icon = "Math",
		description = "T"
	)]
	public class ContainsRect : CompositeNode {
		[VariableInfo(requiredField = false, nullLabel = "Use Point")]
		public GameObjectVar target;
		public Vector3Var targetPoint;
		public RectVar rect;
		CharacterComponent character;
		public ContainsRect() : base () {}
		
		public override void Reset()
		{
			target = new ConcreteGameObjectVar();
			targetPoint = new ConcreteVector3Var();
			rect = new ConcreteRectVar();
		}
		
		public override Status Update()
		{
			Vector2 point = targetPoint.vector2Value;
			// A point of exactly (0,0) with no target counts as unset, and the node waits.
			if (target.Value == null && point == Vector2.zero) return Status.Running;
			if (!target.isNone)
			{
				point = target.Value.transform.localPosition;
				if (character == null)
				character = target.Value.GetComponent<CharacterComponent>();
			}
			
			Rect rt = rect.Value;
			// Mirrors the rectangle when the point is to the left. For example, x 1 and width 3
			// become x -4, so it spans -4..-1 from self instead of 1..4.
			if (self.transform.localPosition.x > point.x) 
			{
				rt.x = -(rt.width + rt.x);
			}
			rt.x += self.transform.localPosition.x;
			rt.y += self.transform.localPosition.y;
			
			if (rt.Contains(point) && children.Length > 0)
			{
				// In "idle" tree states, a target whose state is null, "down" or "wake" ticks no
				// child, and the node falls through to Running.
				if (character!=null && tree.stateName.StartsWith("idle")) {
					var stateName = character.CurrentStateName();
					if (stateName != null && stateName != "down" && stateName != "wake") { // 仰向け状態のプレイヤーはみえない
						children[0].OnTick();
						return children[0].status;
					}
				}
				else {
					children[0].OnTick();
					return children[0].status;
				}
			}
			else if (children.Length > 1)
			{
				children[1].OnTick();
				return children[1].status;
			}
			
			return Status.Running;
		}
	}//ContainsRect class
}//BehaviourMachine namespace
