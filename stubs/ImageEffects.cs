// Stand-in for Unity's standard image effects (ImageEffectBase, ImageEffects).
// A renderer: the distortion is not drawn; the material carries its settings and the source is
// copied to the destination.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;
    private Material m_Material;

    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
            }
            return m_Material;
        }
    }
}

public static class ImageEffects
{
    public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
    {
        material.SetFloat("_Angle", angle);
        material.SetVector("_Center", center);
        material.SetVector("_Radius", radius);
        Graphics.Blit(source, destination);
    }
}
