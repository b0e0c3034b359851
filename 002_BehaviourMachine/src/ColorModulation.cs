/*
 * Each render, copies three inspector values into matching skeleton materials as _Color, _AltColor
 * and _Speed. A shader can then blend between the two colours at the given speed.
 */
using UnityEngine;
using Spine;

/// <summary>
/// Pushes colour and speed values every render onto materials whose shader name starts with
/// "Obderel/Spine/Skeleton".
/// </summary>
[RequireComponent(typeof (Renderer))]
public class ColorModulation : MonoBehaviour
{
	public Color baseColor = Color.gray;
    public Color alternateColor = Color.gray;
    
    public float colorModulationSpeed = 1f;
    
    private Renderer renderer;

    private void Awake()
    {
        renderer = GetComponent<Renderer>();
    }
    
    private void OnWillRenderObject()
    {
        // Renderer.materials gives this renderer its own material instances, so shared materials
        // stay unchanged.
        foreach (Material mat in renderer.materials)
        {
            if (mat && mat.shader && !string.IsNullOrEmpty(mat.shader.name) && mat.shader.name.StartsWith("Obderel/Spine/Skeleton"))
            {
                mat.SetColor("_Color", baseColor);
                mat.SetColor("_AltColor", alternateColor);
                mat.SetFloat("_Speed", colorModulationSpeed);
            }
        }
    }
}
