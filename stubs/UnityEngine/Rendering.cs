// Stand-in for Unity's drawing classes, as far as scripts read them back: Renderer and
// MeshRenderer (materials, visibility messages), Material, Shader, Texture, RenderTexture and
// Graphics. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        // The materials set on this renderer; own ones were made for it (or set through material /
        // materials), the others may be shared with other renderers.
        private Material[] m_Materials = new Material[0];
        private bool m_OwnMaterials;

        /// <summary>True while the main camera sees this renderer's object.</summary>
        public bool isVisible { get; private set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                m_Materials = new Material[] { value };
                m_OwnMaterials = false;
            }
        }

        /// <summary>This renderer's own first material, copied from the shared one on first use.</summary>
        public Material material
        {
            get
            {
                Material[] own = materials;
                return own.Length > 0 ? own[0] : null;
            }
            set { materials = new Material[] { value }; }
        }

        /// <summary>
        /// This renderer's own materials, copied from the shared ones on first use. As in Unity the
        /// array is a copy: changing its elements changes nothing, changing the materials does.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (!m_OwnMaterials)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        m_Materials[i] = new Material(m_Materials[i]);
                        m_Materials[i].name += " (Instance)";
                    }
                    m_OwnMaterials = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = (Material[])value.Clone();
                m_OwnMaterials = true;
            }
        }

        // A copy made by Instantiate shares the original's materials until it uses its own, and
        // is not seen yet.
        internal override void AfterClone()
        {
            m_OwnMaterials = false;
            isVisible = false;
        }

        /// <summary>
        /// At the end of a frame: a renderer on an active object whose object's position has come
        /// into the main camera's view (and is enabled) gets OnBecameVisible, one that has left it
        /// (or got disabled) OnBecameInvisible, sent to its object's components.
        /// </summary>
        internal static void StepVisibility()
        {
            Camera camera = Camera.main;
            foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
            {
                bool visible = renderer.enabled && camera != null && camera.IsInView(renderer.transform.position);
                if (visible != renderer.isVisible)
                {
                    renderer.isVisible = visible;
                    renderer.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector2> vectors = new Dictionary<string, Vector2>();

        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        /// <summary>A copy of the source material: its name, shader, texture and properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector2>(source.vectors);
        }

        /// <summary>The "_Color" property; white until set.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetVector(string name, Vector2 value)
        {
            vectors[name] = value;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>The shader of that name; every name is known here.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader(name);
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    public static class Graphics
    {
        /// <summary>Would copy source to dest through the material's shader; nothing is drawn here.</summary>
        public static void Blit(RenderTexture source, RenderTexture dest)
        {
        }
    }
}
