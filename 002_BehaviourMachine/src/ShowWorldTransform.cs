/*
 * Mirrors the world position and lossy scale into public fields on each UpdateBoth call.
 */
using UnityEngine;

public class ShowWorldTransform : ExecInEditNoLateUpdate
{
	public Vector3 _WorldPos;
	public Vector3 _WorldScale;

	protected override void UpdateBoth()
	{
		_WorldPos = transform.position;
		_WorldScale = transform.lossyScale;
	}
}
