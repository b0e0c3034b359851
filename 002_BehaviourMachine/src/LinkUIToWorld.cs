/*
 * Keeps this UI object over a world-space target each LateUpdate. It skips any frame where the
 * main camera, the UI camera or the target is missing.
 */
using UnityEngine;

public class LinkUIToWorld : LordaVik
{
    public Transform _TraLinkWorldTarget;
    public Vector2 _V2WorldOffset;
    public Vector3 _ScreenPos;

    public void ApplyLinkingImmediately()
    {
        // Converts through viewport space so the two cameras' differing projections line up, then
        // flattens z to 0.
        _ScreenPos = Camera.main.WorldToViewportPoint(_TraLinkWorldTarget.position + (Vector3)_V2WorldOffset);

        transform.position = UiManager.instance._UiCamera.ViewportToWorldPoint(_ScreenPos);
        transform.SetPositionZ(0);
    }

    void LateUpdate()
    {
        if (!Camera.main)
        {
            return;
        }

        if (!UiManager.instance._UiCamera)
        {
            return;
        }

        if (!_TraLinkWorldTarget)
        {
            return;
        }

        ApplyLinkingImmediately();
    }
}
