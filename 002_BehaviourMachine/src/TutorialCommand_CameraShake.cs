/// <summary>
/// Triggers one camera shake on the controller's CameraShaker with the set power and decay, then
/// finishes immediately.
/// </summary>
public class TutorialCommand_CameraShake : TutorialCommandCompornent
{
	public float initialPower = 1f,decay = 0.035f;

	public override bool OnInit()
	{
		CameraShaker shaker = SingletonExecInEditNoLateUpdate<CameraController>.instance.GetComponent<CameraShaker>();
		shaker.DoShake (initialPower,decay);
		return true;
	}
}
