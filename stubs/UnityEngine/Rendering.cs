// Stand-in for Unity's engine API: textures, sprites, materials, meshes, renderers, particle systems,
// cameras and canvases. Keeps values; no rendering, physics simulation, audio or input.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Texture : Object
    {
        // Size of the blank placeholder that stands in for missing art.
        internal const int BlankSize = 128;

        public int width { get; set; }
        public int height { get; set; }

        public Texture()
        {
            width = BlankSize;
            height = BlankSize;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // The format and mip chain arguments are ignored, unlike Unity; only the size is kept.
            this.width = width;
            this.height = height;
        }

        // Nothing is rendered, so there are no pixels to read or upload.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            // The depth argument is ignored; only the size is kept.
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }

        public Sprite()
        {
            texture = new Texture2D();
            rect = new Rect(0, 0, texture.width, texture.height);
        }
    }

    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // A blank material carries a blank main texture.
        public Material()
        {
            textures["_MainTex"] = new Texture2D();
        }

        public Material(Material source)
        {
            textures = new Dictionary<string, Texture>(source.textures);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } }
        public Vector2 mainTextureOffset { get; set; }

        public Texture GetTexture(string name)
        {
            Texture texture;
            textures.TryGetValue(name, out texture);
            return texture;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }
    }

    public class Mesh : Object
    {
        Color[] _colors = new Color[0];

        /// <summary>
        /// Unlike Unity, whose getters return copies, vertices, uv and triangles hand out the
        /// stored arrays, so writing into one changes this mesh.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount { get { return vertices.Length; } }

        // As in Unity, the array read is a copy.
        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = value; }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            _colors = new Color[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        /// <summary>
        /// Empty here, unlike Unity: no bounds or normals are computed or stored.
        /// </summary>
        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;

        public Mesh mesh
        {
            get
            {
                if (_mesh == null)
                    _mesh = new Mesh();
                return _mesh;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material material
        {
            // Unlike Unity, which gives this renderer its own copy of the shared material on first
            // read, this returns the shared one, so changes reach every renderer that shares it.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        // Nothing is drawn, so no camera ever sees a renderer.
        public bool isVisible { get { return false; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        float duration = 5;
        MinMaxCurve startLifetime = new MinMaxCurve { constantMin = 5, constantMax = 5 };

        public MainModule main { get { return new MainModule(this); } }

        // As in Unity, the module writes through to its particle system.
        public struct MainModule
        {
            ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration { get { return system.duration; } }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera on an active object.
        public static Camera main
        {
            // Unlike Unity, no MainCamera tag is required, so any enabled camera on an active
            // object can be returned.
            get { return Engine.FindComponents<Camera>().FirstOrDefault(c => c.isActiveAndEnabled); }
        }

        public static Camera[] allCameras
        {
            get { return Engine.FindComponents<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); }
        }

        public void Render()
        {
        }

        // An orthographic camera looking down +z from its position: the view is orthographicSize
        // high on each side of centre and as wide as the screen's aspect makes it.
        float halfHeight { get { return orthographicSize; } }
        float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x * 2 - 1) * halfWidth, p.y + (position.y * 2 - 1) * halfHeight, p.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / (2 * halfWidth) + 0.5f, (position.y - p.y) / (2 * halfHeight) + 0.5f, position.z - p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
