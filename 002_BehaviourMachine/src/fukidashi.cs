/*
 * Forwards presses and drags on this object to VirtualPad, and resets the pad on release.
 */
using UnityEngine;

public class fukidashi : MonoBehaviour
{
	void OnPress(bool pressed)
	{
		if (pressed)
		{
			VirtualPad.instance.OnPress(true);
		}
		else
		{
			VirtualPad.instance.ResetParameter();
		}
	}

	public void OnDrag(Vector2 delta)
	{
		VirtualPad.instance.OnDrag(UICamera.currentTouch.delta);
	}
}
