/*
 * Performs a one-shot readback of the rendered frame into a caller-supplied texture. Capture arms
 * the request, and the next OnPostRender call copies the pixels and invokes the callback once.
 */
using UnityEngine;
using System.ComponentModel.Design;

public class ScreenCapture : MonoBehaviour {
    public delegate void OnComplete(Texture texture);
    [System.NonSerialized]
    public bool doCapture = false;

    [ShowOnly]
    public Texture2D _Texture2D;
    
    OnComplete onComplete;

    public void Capture (Texture2D texture, OnComplete onComplete) {
        _Texture2D = texture;
        this.onComplete = onComplete;
        doCapture = true;
    }

    public void OnPostRender () {
        if (doCapture) {
            // Reads from the render target that is active after rendering, starting at the
            // bottom-left corner. The read covers the texture's full size, and Apply uploads the
            // result so the texture can be used.
            _Texture2D.ReadPixels(new Rect(0, 0, _Texture2D.width, _Texture2D.height), 0, 0);
            _Texture2D.Apply();
            doCapture = false;

            if (onComplete != null) {
                onComplete(_Texture2D);
                onComplete = null;
            }
        }
    }
}
