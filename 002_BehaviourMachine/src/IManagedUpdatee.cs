/// <summary>
/// A behaviour whose updates the update managers call instead of Unity.
/// </summary>
public interface IManagedUpdatee
{
	void ManagedUpdate();
	void ManagedLateUpdate();
	void ManagedFixedUpdate();
}
