// Stand-in for the Unity engine (UnityEngine): what draws and sounds. There is no renderer: these
// components hold what the scripts set (materials, colours, texts, lines), so the start program can
// show it as text; animators and particle systems keep their timing, and audio sources print what
// they play.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
        }

        /// <summary>Shader properties draw nothing here, so none is kept.</summary>
        public void SetFloat(string property, float value) { }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        Material instance;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial { get => m_SharedMaterial; set { m_SharedMaterial = value; instance = null; } }

        /// <summary>The renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            // The copy keeps the shared material's name, and sharedMaterial still returns the
            // original. Unity instead names the copy with " (Instance)" and makes it the shared
            // material too. Likewise, the setter leaves sharedMaterial unchanged here, while
            // Unity's sets both.
            get => instance ?? (instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material("Default-Material"));
            set => instance = value;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1, 1);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float widthMultiplier = 1;

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            // An index past the end grows the line here, unlike Unity, which logs an out-of-bounds
            // error and sets nothing.
            if (index >= points.Length) positionCount = index + 1;
            points[index] = position;
        }

        public void SetPositions(Vector3[] positions) => points = (Vector3[])positions.Clone();
        public Vector3 GetPosition(int index) => points[index];
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Light : Behaviour { }

    /// <summary>An orthographic camera mapping the screen's pixels to the world.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Plays a state for its clip's length (states are named after their clips), then rests.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state;
        float startTime, length;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            state = stateName;
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == stateName);
            length = clip?.length ?? 0;
            startTime = Time.time - Mathf.Max(0, normalizedTime) * length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = Time.time - startTime < length ? state : null };
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Gradient gradientMin, gradientMax;
            public MinMaxGradient(Gradient gradient) { gradientMin = gradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) { gradientMin = min; gradientMax = max; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        public float duration = 1;
        public bool loop;
        MinMaxGradient startColor;
        bool playing;
        float playedAt;

        public MainModule main => new MainModule { system = this };
        public bool isPlaying => playing && (loop || Time.time - playedAt < duration);

        public void Play() { playing = true; playedAt = Time.time; }
        public void Stop() => playing = false;
        /// <summary>
        /// Emit and Simulate have empty bodies in this stub, so no particles are made and no time
        /// advances. In Unity, Emit spawns particles and Simulate fast-forwards the system.
        /// </summary>
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Prints what it plays, as the only way to hear it here.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1;
        public float time;
        float startedAt = float.NegativeInfinity;

        public bool isPlaying => clip != null && (loop ? startedAt > float.NegativeInfinity : Time.unscaledTime - startedAt < clip.length - time);

        public void Play()
        {
            startedAt = Time.unscaledTime;
            if (!mute && clip != null) Player.Print("sound " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying && !mute) Player.Print("sound " + clip.name + " stopped");
            startedAt = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            if (!mute && oneShot != null) Player.Print("sound " + oneShot.name);
        }
    }
}
