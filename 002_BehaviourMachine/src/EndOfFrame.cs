using UnityEngine;

/// <summary>
/// Runs queued work once, in LateUpdate, after the frame's Update calls.
/// </summary>
public class EndOfFrame : SingletonExecInEdit<EndOfFrame>
{
	public System.Action _OnLateUpdate;
									
	protected override void LateUpdateRun()
	{
		base.LateUpdateRun();

		if (_OnLateUpdate != null) {
			// Cleared before invoking, so each subscriber runs only once; subscribe again for the
			// next frame.
			System.Action onLateUpdate = _OnLateUpdate;
			_OnLateUpdate = null;
			onLateUpdate();
		}
	}
}
