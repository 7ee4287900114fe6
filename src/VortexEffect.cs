using UnityEngine;

/// <summary>
/// Renders source into destination as a swirl; angle, center and radius pass straight through.
/// </summary>
[AddComponentMenu ("Image Effects/Vortex")]
[ExecuteInEditMode]
public class VortexEffect : ImageEffectBase {
	public Vector2 radius = new Vector2(0.4f, 0.4f);
	public float angle = 50;
	public Vector2 center = new Vector2(0.5f, 0.5f);
	
	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
