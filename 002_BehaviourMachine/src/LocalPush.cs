/// <summary>
/// Local push notifications. The device has no notification scheduler here, so Init only marks
/// them set up.
/// </summary>
public static class LocalPush
{
	public static bool initialized { get; private set; }

	public static void Init()
	{
		initialized = true;
	}
}
