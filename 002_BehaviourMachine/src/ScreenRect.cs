/*
 * Builds a screen-space rectangle centred on this object's position as seen by the main camera.
 * Its size comes from pixel, and it draws that rectangle back in world space as a gizmo.
 */
using UnityEngine;
using System.ComponentModel.Design;

public class ScreenRect : MonoBehaviour {
    public Vector2 pixel;
    public bool isScreenPixelRelativeMode;
    public int ScreenHeight;

    public Rect getScreenRect () {
        Camera cameraScene = Camera.main;
        Vector2 originScreenPos = cameraScene.WorldToScreenPoint(transform.position);
        Vector2 calcPixel = pixel;
        // Relative mode scales the size by the real screen height over the reference ScreenHeight.
        // For example, pixel (100,50) with ScreenHeight 720 on a 1080-pixel screen gives (150,75).
        if (isScreenPixelRelativeMode) {
            calcPixel *= (float) Screen.height / ScreenHeight;
        }
        // Subtracts half the size on each axis so the object's screen point is the rectangle's
        // centre.
        return new Rect(originScreenPos.x - calcPixel.x * 0.5f, originScreenPos.y - calcPixel.y * 0.5f, calcPixel.x, calcPixel.y);
    }

    void OnDrawGizmos () {
        Camera cameraScene = Camera.main;
        Gizmos.color = Color.yellow;
        Rect screenRect = getScreenRect();
        // Converts the min and max corners back to world space so the four lines below outline the
        // rectangle in the scene view.
        Vector2 p1 = cameraScene.ScreenToWorldPoint(screenRect.min);
        Vector2 p2 = cameraScene.ScreenToWorldPoint(screenRect.max);
        Gizmos.DrawLine(new Vector3(p1.x, p1.y, transform.position.y), new Vector3(p2.x, p1.y, transform.position.y));
        Gizmos.DrawLine(new Vector3(p2.x, p1.y, transform.position.y), new Vector3(p2.x, p2.y, transform.position.y));
        Gizmos.DrawLine(new Vector3(p2.x, p2.y, transform.position.y), new Vector3(p1.x, p2.y, transform.position.y));
        Gizmos.DrawLine(new Vector3(p1.x, p2.y, transform.position.y), new Vector3(p1.x, p1.y, transform.position.y));
    }
}
