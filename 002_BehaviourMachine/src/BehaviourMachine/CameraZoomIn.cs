/*
 * Sets the main camera's orthographic size to the zoom value at once rather than over time, then
 * sends onFinish to the root when its id is nonzero and returns Success; an unset zoom returns
 * Error instead.
 */
using UnityEngine;
using BehaviourMachine;


namespace BehaviourMachine
{
	/// <summary>
	/// CameraZoomIn: カメラを指定サイズにズーム.
	/// </summary>
	[NodeInfo(category = "Action/Camera/",
	          icon = "Camera",
	          description = "Changes the color of a camera fade over time")]
	public class CameraZoomIn : ActionNode
	{
		
		[VariableInfo(tooltip = "The time in seconds to complete the fade")]
		public FloatVar zoom;

		/// <summary>
		/// The event to send when the fadeIn finishes.
		/// </summary>
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send when the fadeIn finishes")]
		public FsmEvent onFinish;
		
		public override void Reset()
		{
			zoom = new ConcreteFloatVar();
			onFinish = new FsmEvent();
		}
		
		public override Status Update()
		{

			if (this.zoom.isNone) {
				return Status.Error;
			}

			Camera.main.orthographicSize = this.zoom.Value;

			if (this.onFinish.id != 0) {
				this.owner.root.SendEvent(this.onFinish.id);
			}
				
			return Status.Success;
		}
	}
}
