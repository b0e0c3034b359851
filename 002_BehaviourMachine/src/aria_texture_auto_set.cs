/*
 * On enable, takes the object's own UITexture when none is assigned, and sets the world map
 * background only if no texture is shown.
 */
using UnityEngine;

public class aria_texture_auto_set : MonoBehaviour
{
    public UITexture texture;

    public string textureName;

    public void OnEnable()
    {
        if (texture == null) texture = gameObject.GetComponent<UITexture>();

        if (texture != null && texture.mainTexture == null)
        {
            texture.mainTexture = TownUIManager.GetBackGroundTexture("BG_WorldMap");
        }
    }
}
