using UnityEngine;

/// <summary>
/// Turns a particle effect about its z axis, for effects that are mirrored with their owner.
/// </summary>
public class ParticleRotationChange : MonoBehaviour
{
	/// <summary>
	/// Sets the z rotation in degrees, keeping the x and y rotation the effect was set up with.
	/// </summary>
	public void SetParticleRotation(float angle)
	{
		Vector3 euler = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(euler.x, euler.y, angle);
	}
}
