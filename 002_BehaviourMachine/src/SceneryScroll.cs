/*
 * Gives a parallax effect by shifting the texture offset opposite to the main camera's movement,
 * scaled by speed and divided by the object's scale.
 */
using UnityEngine;

/// <summary>
/// 背景クラス
/// </summary>
public class SceneryScroll : MonoBehaviour
{
    public Vector2 speed;

    Camera camera;
    float posX, posY;

    void Start()
    {
        camera = Camera.main;
        posX = camera.transform.position.x;
        posY = camera.transform.position.y;
    }

    void Update()
    {
        if (camera == null)
        {
            return;
        }

        float scaleX = this.transform.localScale.x;
        float scaleY = this.transform.localScale.y;

        Material material = this.GetComponent<Renderer>().material;
        // For example, if the camera moves +1 in x with scaleX 10 and speed.x 0.5, the offset
        // changes by -0.05.
        material.mainTextureOffset += new Vector2(
            (posX - camera.transform.position.x) / scaleX * speed.x,
            (posY - camera.transform.position.y) / scaleY * speed.y);

        posX = camera.transform.position.x;
        posY = camera.transform.position.y;
    }
}
