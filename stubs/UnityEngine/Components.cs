// Stand-in for Unity's built-in components: Camera (orthographic mapping), colliders (a mesh collider hits its triangles) and Physics.Raycast, and plain state holders (Renderer, Mesh, Animator, audio, particles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (var g in Engine.scene)
                    if (g.tag == "MainCamera" && Engine.Live(g) && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        /// <summary>
        /// Always maps orthographically and ignores the camera's rotation, even with orthographic
        /// false; Unity projects through the full camera transform and perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect r = pixelRect; Vector3 c = transform.position; float k = orthographicSize / (r.height / 2f);
            return new Vector3(c.x + (p.x - r.center.x) * k, c.y + (p.y - r.center.y) * k, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Rect r = pixelRect; Vector3 c = transform.position; float k = (r.height / 2f) / orthographicSize;
            return new Vector3(r.center.x + (w.x - c.x) * k, r.center.y + (w.y - c.y) * k, w.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        /// <summary>
        /// The ray starts at the camera's own z and always points along world +z, whatever the
        /// camera's rotation or near plane, unlike Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);
    }

    public class Collider : Component
    {
        bool m_enabled = true;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal virtual bool HasShape => false;
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!m_enabled || !HasShape || !Intersect(ray, out float d) || d > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(d), distance = d };
            return true;
        }
        internal virtual bool Intersect(Ray ray, out float d) => bounds.IntersectRay(ray, out d);
        internal static Bounds World(Transform t, Vector3 center, Vector3 size)
        {
            // Only position and scale reach the box; rotation is ignored, so a rotated collider
            // stays axis-aligned here, unlike Unity.
            Vector3 s = t.lossyScale, sz = Vector3.Scale(s, size);
            return new Bounds(t.position + Vector3.Scale(s, center), new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
        public override Bounds bounds => World(transform, center, size);
        internal override bool HasShape => true;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public override Bounds bounds => sharedMesh == null ? base.bounds : World(transform, sharedMesh.bounds.center, sharedMesh.bounds.size);
        internal override bool HasShape => sharedMesh != null;
        internal override bool Intersect(Ray ray, out float d)
        {
            Vector3[] v = sharedMesh.vertices;
            int[] t = sharedMesh.triangles;
            if (t.Length < 3) return base.Intersect(ray, out d);
            d = float.MaxValue;
            Func<Vector3, Vector3> w = p => transform.position + Vector3.Scale(transform.lossyScale, p);
            Func<Vector3, Vector3, Vector3> cross = (a, b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = w(v[t[i]]), e1 = w(v[t[i + 1]]) - a, e2 = w(v[t[i + 2]]) - a, h = cross(ray.direction, e2), s = ray.origin - a, q = cross(s, e1);
                float det = Vector3.Dot(e1, h), u = Vector3.Dot(s, h) / det, k = Vector3.Dot(ray.direction, q) / det, dist = Vector3.Dot(e2, q) / det;
                // A negative det is accepted, so triangles are hit from either side, whereas
                // Unity's raycasts skip mesh back faces by default.
                if (det != 0 && u >= 0 && k >= 0 && u + k <= 1 && dist >= 0 && dist < d) d = dist;
            }
            return d < float.MaxValue;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default;
            bool any = false;
            foreach (var g in Engine.scene)
            {
                if (!Engine.Live(g)) continue;
                foreach (var c in g.components)
                    if (c is Collider col && col.Raycast(ray, out var h, distance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            }
            return any;
        }
    }

    public class Renderer : Component
    {
        bool m_enabled = true;
        public Material sharedMaterial;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        /// <summary>
        /// Returns the shared material itself, creating one if none is set; Unity's material getter
        /// hands out a per-renderer copy.
        /// </summary>
        public Material material { get => sharedMaterial ??= new Material(); set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        public Vector3[] vertices { get => m_vertices; set { m_vertices = value; RecalculateBounds(); } }
        public int[] triangles = new int[0];
        public Bounds bounds;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            bounds = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) bounds.Encapsulate(v);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state || name == "Base Layer." + state;
    }

    public class Animator : Behaviour
    {
        string state = "";
        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// Switches state at once; the transition duration is ignored.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => state = stateName;
        /// <summary>
        /// Parameters are discarded, so they never drive state changes as an Animator Controller
        /// would.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class AudioClip : Object
    {
        readonly float m_length;
        public AudioClip(string name, float length) { this.name = name; m_length = length; }
        public float length => m_length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float start;
        public void Play() { playing = true; start = Time.time; }
        public void PlayDelayed(float delay) { playing = true; start = Time.time + delay; }
        public void Stop() => playing = false;
        public bool isPlaying => playing && clip != null && (loop || Time.time - start < clip.length);
        public float time
        {
            get
            {
                if (!isPlaying) return 0f;
                float t = Math.Max(0f, Time.time - start);
                return loop && clip.length > 0 ? t % clip.length : t;
            }
            set => start = Time.time - value;
        }
    }

    public class AudioListener : Behaviour { }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] float start;
        public void Play() { playing = true; start = Time.time; }
        public void Stop() => playing = false;
        public bool isPlaying => playing && (loop || Time.time - start < duration + startLifetime);
    }
}
