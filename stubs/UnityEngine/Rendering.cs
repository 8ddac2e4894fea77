// A stand-in for the Unity engine: cameras, render settings, materials, textures, renderers and particles.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        bool customProjection;
        Matrix4x4 projection;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Always the screen's ratio, even with targetTexture set, unlike Unity, which uses the
        /// camera's pixel viewport.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        public Matrix4x4 projectionMatrix
        {
            get => customProjection ? projection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            set
            {
                projection = value;
                customProjection = true;
            }
        }

        // Pixels from the bottom left; z is the depth along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Matrix4x4 m = projectionMatrix;
            float z = -v.z; // camera space looks down -z
            float w = m.m30 * v.x + m.m31 * v.y + m.m32 * z + m.m33;
            float nx = (m.m00 * v.x + m.m01 * v.y + m.m02 * z + m.m03) / w;
            float ny = (m.m10 * v.x + m.m11 * v.y + m.m12 * z + m.m13) / w;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, v.z);
        }

        // Starts on the near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
            Vector3 near = Unproject(nx, ny, nearClipPlane);
            return new Ray(near, Unproject(nx, ny, farClipPlane) - near);
        }

        // The world point at depth d ahead of the camera that projects to (nx, ny).
        Vector3 Unproject(float nx, float ny, float d)
        {
            Matrix4x4 m = projectionMatrix;
            float z = -d, w = m.m32 * z + m.m33;
            float a1 = m.m00 - nx * m.m30, b1 = m.m01 - nx * m.m31, c1 = nx * w - m.m02 * z - m.m03;
            float a2 = m.m10 - ny * m.m30, b2 = m.m11 - ny * m.m31, c2 = ny * w - m.m12 * z - m.m13;
            float det = a1 * b2 - a2 * b1;
            var local = new Vector3((c1 * b2 - c2 * b1) / det, (a1 * c2 - a2 * c1) / det, d);
            return transform.position + transform.rotation * local;
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }

        static RenderSettings() => EngineReset();

        // Unity's defaults for a new scene.
        internal static void EngineReset()
        {
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        // Raised each time new contents are uploaded.
        public uint updateCount { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

        public void Apply() => updateCount++;
    }

    public class RenderTexture : Texture
    {
        bool created;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        /// <summary>
        /// Only a flag is set here, while Unity allocates the texture on the GPU.
        /// </summary>
        public bool Create() => created = true;

        public bool IsCreated() => created;

        public void Release() => created = false;
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        // Unity's defaults: each particle lives 5 s, at most 1000 at once.
        readonly List<float> deathTimes = new List<float>();

        public int particleCount => deathTimes.Count;

        /// <summary>
        /// Lifetime and cap are fixed here and no particle positions are kept, unlike Unity, which
        /// takes both from the main module and simulates each particle.
        /// </summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count && deathTimes.Count < 1000; i++)
                deathTimes.Add(Time.time + 5f);
        }

        void Update() => deathTimes.RemoveAll(t => t <= Time.time);
    }
}
