/*
 * Full-screen distortion effect that samples a noise and a mask texture through a hidden shader,
 * found by name when none is assigned. It turns itself off when image effects or the shader are
 * unsupported, creates its material on first use and destroys it on disable.
 */
using UnityEngine;

[ExecuteInEditMode] 
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Image Effects/Displacement/Haze")]
public class Haze : MonoBehaviour {
	public Shader hazeShader = null;
	public Texture noiseTexture = null;
	public Texture maskTexture = null;
	public Vector2 offset = Vector2.zero;
	public Vector2 scale = Vector2.one;

	[Space(10)]
	public Vector2 strength = new Vector2(0.05f,0.05f);
	public float repeat = 10.0f;
	
	private Material hazeMaterial = null;
	
	void Awake () {
		if (!hazeShader)
			hazeShader = Shader.Find("Hidden/HazeShader With Mask");	
	}

	void Start () {
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		if (!hazeShader || !hazeShader.isSupported)
			enabled = false;
	}
	
	protected Material material  {
		get {
			// Textures are set only when the material is created, so swapping them takes effect
			// after a disable and re-enable.
			if (hazeMaterial == null) {
				hazeMaterial = new Material(hazeShader);
				hazeMaterial.hideFlags = HideFlags.HideAndDontSave;
				hazeMaterial.SetTexture("_NoiseTex", noiseTexture);
				hazeMaterial.SetTexture("_MaskTex", maskTexture);
			}
			return hazeMaterial;
		}
	}
	
	void OnDisable() {
		if (hazeMaterial)
			DestroyImmediate( hazeMaterial );
		hazeMaterial = null;
	}
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		float sizePixel = 0.15625f;
		// Width over height scales the x intensity: 1920x1080 with strength 0.05 gives x 0.05 *
		// 1.778 * 0.15625 ≈ 0.0139 and y 0.05 * 0.15625 ≈ 0.0078.
		float resolution = source.width * 1.0f / (source.height * 1.0f);

		material.SetVector ("intensity", new Vector4(strength.x * resolution * sizePixel, strength.y * sizePixel, strength.x * resolution * sizePixel, strength.y * sizePixel));
		material.SetTextureOffset ("_MaskTex", offset);
		material.SetTextureScale ("_MaskTex", scale);
		// The material reads above have already created the field's material before this uses it.
		Graphics.Blit (source, destination, hazeMaterial);
	}
}
