// Stand-in for the Unity 3.x engine (UnityEngine): cameras, renderers, materials, meshes, text meshes
// and the legacy particle components. Nothing is drawn: they hold the data the game sets and reads.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Engine.Live().Where(g => g.activeSelf && g.tag == "MainCamera").SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(c => c.enabled); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Orthographic: the screen maps onto 2*orthographicSize world units of height around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Every camera is treated as orthographic here, unlike Unity, which projects through
            // the perspective frustum for a perspective camera.
            float sx = (p.x / Screen.width * 2 - 1) * orthographicSize * aspect;
            float sy = (p.y / Screen.height * 2 - 1) * orthographicSize;
            return transform.position + transform.rotation * new Vector3(sx, sy, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * Screen.width, (l.y / orthographicSize + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Renderer : Component
    {
        internal bool enabledSelf = true;
        public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
    }

    public class Material : Object, ICloneableAsset
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
        public Object CloneAsset() { return new Material(this); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Mesh : Object, ICloneableAsset
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv1 = new Vector2[0];
        public Bounds bounds;
        public void RecalculateBounds()
        {
            bounds = vertices.Length == 0 ? new Bounds() : new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) bounds.Encapsulate(v);
        }
        public Object CloneAsset() { return new Mesh { vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone(), uv = (Vector2[])uv.Clone(), uv1 = (Vector2[])uv1.Clone(), bounds = bounds }; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh returns the shared mesh itself in this stub, unlike Unity, which gives the
        /// filter its own copy the first time mesh is read.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
        public TextAnchor anchor;
    }

    public class TextAsset : Object
    {
        public string text = "";
    }

    public struct Particle
    {
        public Vector3 position;
        public float energy;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3, maxEnergy = 3, minEmission = 50, maxEmission = 50;
        public Particle[] particles = new Particle[0];
        public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
        /// <summary>
        /// Each particle is placed at the emitter's position with maxEnergy and never ages here,
        /// unlike Unity, which picks energy between minEnergy and maxEnergy.
        /// </summary>
        public void Emit(int count) { particles = particles.Concat(Enumerable.Repeat(new Particle { position = transform.position, energy = maxEnergy }, count)).ToArray(); }
        public void ClearParticles() { particles = new Particle[0]; }
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public int particleCount;
        /// <summary>
        /// Only a counter is kept here: particles never die, unlike in Unity.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }
}
