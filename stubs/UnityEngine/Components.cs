// Stand-in for the engine's drawing, animation and audio components (UnityEngine). Nothing is drawn or
// heard: each holds the state that the scripts set and read. The Animator's controller asset is not
// written, so its state changes only through Play; triggers and bools are recorded for reading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Vector2 GetTextureOffset(string name) => m_offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => m_offsets[name] = value;
        public Texture GetTexture(string name) => m_textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetTexture(string name, Texture value) => m_textures[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Materials = new Material[1];
        [NonSerialized] readonly HashSet<Material> m_own = new HashSet<Material>();

        public Material sharedMaterial { get => m_Materials[0]; set => m_Materials[0] = value; }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }

        // The first read gives this renderer its own copy, as the engine does.
        public Material material
        {
            get => Own(0);
            set => m_Materials[0] = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
        }

        Material Own(int i)
        {
            if (m_Materials[i] is not null && !m_own.Contains(m_Materials[i]))
            {
                m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                m_own.Add(m_Materials[i]);
            }
            return m_Materials[i];
        }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class TrailRenderer : Renderer { public bool autodestruct; }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];
        public int positionCount { get => m_positions.Length; set => Array.Resize(ref m_positions, value); }
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public Vector3 GetPosition(int index) => m_positions[index];
    }

    public struct AnimatorStateInfo
    {
        readonly string m_name;
        internal AnimatorStateInfo(string name) { m_name = name; }
        public bool IsName(string name) => m_name == name;
    }

    public class Animator : Behaviour
    {
        string m_state = "";
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        // Every trigger set, in order (the stand-in's record; no controller consumes them).
        public List<string> firedTriggers { get; } = new List<string>();

        public void SetTrigger(string name) => firedTriggers.Add(name);
        public void SetBool(string name, bool value) => m_bools[name] = value;
        public void Play(string stateName) => m_state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_state);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    // Plays nothing; it is playing from Play until Stop or until its clip's length has passed.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float m_stopAt = -1;

        public bool isPlaying => clip is not null && Time.realtimeSinceStartup < m_stopAt;
        public void Play() => m_stopAt = Time.realtimeSinceStartup + (clip is null ? 0 : clip.length);
        public void Stop() => m_stopAt = -1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true for good once Play is called in this stub, while Unity's turns
        /// false when a non-looping system has finished.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        /// <summary>
        /// Gizmo draws do nothing in this stub, while Unity draws them in the editor's Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
