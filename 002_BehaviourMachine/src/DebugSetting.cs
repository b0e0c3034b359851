/// <summary>
/// Holds mutable static numeric settings, each starting at zero, readable and writable program-wide
/// without instances.
/// </summary>
public class DebugSetting{
	public static float timeOutSetting1 = 0.0f;

	public static float timeOutSetting2 = 0.0f;

	public static int timeOverPing = 0;

	public static long photonLoginTimeout = 0;

	public static int photonSendRate = 0;

	public static int photonSendRateOnSerialize = 0;
}
