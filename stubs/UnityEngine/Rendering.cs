// Stand-in for the Unity 3.x engine (UnityEngine): cameras, renderers, materials, meshes, text meshes
// and the legacy particle components. Nothing is drawn: they hold the data the game sets and reads.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get { return Engine.Live().Where(g => g.activeSelf && g.tag == "MainCamera").SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(c => c.enabled); }
        }
        public static Camera[] allCameras { get { return Engine.Live().Where(g => g.activeSelf).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled).ToArray(); } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }

        // Orthographic: the screen maps onto 2*orthographicSize world units of height around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float sx = (p.x / Screen.width * 2 - 1) * orthographicSize * aspect;
            float sy = (p.y / Screen.height * 2 - 1) * orthographicSize;
            return transform.position + transform.rotation * new Vector3(sx, sy, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * Screen.width, (l.y / orthographicSize + 1) / 2 * Screen.height, l.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
        public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
    }

    public class Renderer : Component
    {
        internal bool enabledSelf = true;
        public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
        Material[] mats = { new Material() };
        public Material material { get { return mats[0]; } set { mats[0] = value; } }
        public Material sharedMaterial { get { return mats[0]; } set { mats[0] = value; } }
        public Material[] materials { get { return mats; } set { mats = value; } }
        public Material[] sharedMaterials { get { return mats; } set { mats = value; } }
        public bool castShadows, receiveShadows;
        public bool isVisible { get { return enabled && gameObject.active; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object, ICloneableAsset
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
        public Shader shader;
        public int renderQueue;
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
        public Material(Shader shader) { this.shader = shader; }
        public void SetColor(string property, Color c) { color = c; }
        public Color GetColor(string property) { return color; }
        public void SetFloat(string property, float v) { }
        public Object CloneAsset() { return new Material(this); }
    }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Mesh : Object, ICloneableAsset
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv1 = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; uv = uv1 = uv2 = new Vector2[0]; }
        public void RecalculateBounds()
        {
            bounds = vertices.Length == 0 ? new Bounds() : new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) bounds.Encapsulate(v);
        }
        public void RecalculateNormals() { normals = vertices.Select(v => Vector3.back).ToArray(); }
        public void Optimize() { }
        public Object CloneAsset() { return new Mesh { vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone(), uv = (Vector2[])uv.Clone(), uv1 = (Vector2[])uv1.Clone(), bounds = bounds }; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Font : Object { public Material material; }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
        public float offsetZ;
        public float lineSpacing = 1f;
        public float tabSize = 4f;
        public int fontSize;
        public Font font;
        public Color color = Color.white;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public class TextAsset : Object
    {
        public string text = "";
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public struct Particle
    {
        public Vector3 position, velocity;
        public float energy, startEnergy, size, rotation, angularVelocity;
        public Color color;
    }

    public class ParticleEmitter : Component
    {
        internal bool enabledSelf = true;
        public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
        public bool emit = true;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3, maxEnergy = 3, minEmission = 50, maxEmission = 50;
        public float emitterVelocityScale, angularVelocity, rndAngularVelocity;
        public bool useWorldSpace = true, rndRotation;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        public Particle[] particles = new Particle[0];
        public int particleCount { get { return particles.Length; } }
        public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
        public void Emit(int count) { particles = particles.Concat(Enumerable.Repeat(new Particle { position = transform.position, energy = maxEnergy }, count)).ToArray(); }
        public void ClearParticles() { particles = new Particle[0]; }
    }

    public class ParticleAnimator : Component
    {
        public bool doesAnimateColor = true, autodestruct;
        public Color[] colorAnimation = new Color[5];
        public Vector3 worldRotationAxis, localRotationAxis, rndForce, force;
        public float sizeGrow, damping = 1;
    }

    public class ParticleRenderer : Renderer
    {
        public float lengthScale = 2, velocityScale, maxParticleSize = 0.25f, cameraVelocityScale;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public float emissionRate = 10, startSpeed = 5, startSize = 1, startLifetime = 5, playbackSpeed = 1, duration = 5;
        public bool enableEmission = true, loop = true, playOnAwake = true;
        public Color startColor = Color.white;
        public int particleCount;
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public void Play() { playing = true; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Pause() { playing = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }
}
