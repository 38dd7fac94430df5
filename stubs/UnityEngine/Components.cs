// Stand-in for Unity's built-in components and assets: cameras (identity screen maths), renderers, sprites,
// textures, materials, animators, particles, audio, colliders. They hold their values and draw or play nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static Camera mainCam;
        public float orthographicSize = 5f;
        // The first live camera tagged MainCamera (else any live camera), else the scene's, as a placeholder.
        public static Camera main
        {
            get
            {
                var cams = Engine.LiveObjects().SelectMany(g => g.comps.OfType<Camera>()).Where(c => c.enabled).ToList();
                // Unity's Camera.main gives null when no enabled camera carries the MainCamera
                // tag; here any enabled camera stands in, and failing that a placeholder does.
                var c = cams.FirstOrDefault(x => x.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
                if (c != null) return c;
                if (!mainCam || !mainCam.gameObject.IsLive)
                {
                    var g = GameObject.Placeholder("Main Camera", null, true); g.tag = "MainCamera";
                    mainCam = g.AddComponent<Camera>();
                }
                return mainCam;
            }
        }
        /// <summary>
        /// Returns the point unchanged, where Unity projects it through the camera; screen and
        /// world coordinates are one space here.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        /// <summary>
        /// Scales x and y by the screen's pixel size and keeps z, where Unity maps the viewport
        /// point through the camera.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, -1000f), Vector3.forward);
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D() : this(2, 2) { }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, textureRect = rect, name = texture?.name ?? "" };
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public bool HasProperty(string n) => n == "_Color";
    }
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetColor(string n, Color c) => props[n] = c;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material[] mats;
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        public Material[] materials { get => mats ?? (mats = new[] { new Material() }); set => mats = value; }
        public Material material { get => materials.Length > 0 ? materials[0] : null; set => mats = new[] { value }; }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.props.Clear(); foreach (var kv in block.props) dest.props[kv.Key] = kv.Value; }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block.props.Clear(); if (properties != null) foreach (var kv in properties.props) block.props[kv.Key] = kv.Value; }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { public float lengthScale = 2f, velocityScale; }

    // The state an animator is in: its hash and the time since it was entered (one second long).
    public struct AnimatorStateInfo
    {
        internal int hash; internal float time;
        public float normalizedTime => time;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> pars = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        int state; double stateStart;
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
        public void SetInteger(string name, int v) => pars[name] = v;
        public int GetInteger(string name) => pars.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetBool(string name, bool v) => pars[name] = v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime = 0f) { state = StringToHash(stateName); stateStart = Engine.time - normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { hash = state, time = (float)(Engine.time - stateStart) };
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public bool isPlaying => playing;
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
    }

    /// <summary>
    /// Every clip lasts 0 seconds here, unlike Unity, which gives the clip's real duration.
    /// </summary>
    public class AudioClip : Object { public float length => 0f; }
    // Plays nothing: a clip without loop is over as soon as it starts (its length is 0).
    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// True only for a looping clip, where Unity reports true for any clip still sounding.
        /// </summary>
        public bool isPlaying => playing && clip != null && loop;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }
    public class Collider2D : Behaviour { }
}
