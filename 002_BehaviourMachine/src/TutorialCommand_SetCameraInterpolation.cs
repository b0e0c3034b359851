/// <summary>
/// At init, copies onOrOff into the camera's allowInterpolation, but only when a CameraController
/// instance exists, so nothing happens without one. OnInit and OnRun both return true, the value
/// that waiting commands such as TutorialCommand_Wait return only once they are done.
/// </summary>
public class TutorialCommand_SetCameraInterpolation : TutorialCommandCompornent
{
	public bool onOrOff = true;

	public override bool OnInit()
	{
		if ( SingletonExecInEditNoLateUpdate< CameraController >.hasInstance )
			SingletonExecInEditNoLateUpdate< CameraController >.instance.allowInterpolation = onOrOff;

		return true;
	}

	public override bool OnRun()
	{
		return true;
	}
	
	public override void OnFinish(){
		base.OnFinish();

	}
}
