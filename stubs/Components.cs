// Engine stand-in: cameras, lines, particles, sound, events, UI, text and post-processing volumes,
// each keeping its plain state; nothing is rendered or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Camera.main here only checks that the tagged object is active, not that the Camera component
    /// is enabled, which Unity also requires.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The camera of the live object tagged MainCamera.</summary>
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];
        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < positions.Length && i < newPositions.Length; i++) positions[i] = newPositions[i];
        }

        /// <summary>(host)</summary>
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Once Play is called, isPlaying stays true for good, unlike Unity, where a system that
        /// finishes stops playing.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>(host) A silent clip of that many samples at that frequency.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing, but keeps what it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;
        public bool playOnAwake = true;
        /// <summary>(host) Every clip it was asked to play.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void Play() { played.Add(clip); }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public class Gradient { }

    public class Texture : Object { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (var call in calls.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
        public Color color = Color.white;
        public Texture texture;
    }

    public class Image : Behaviour { }

    public class Slider : Behaviour
    {
        float current;
        public float minValue;
        public float maxValue = 1f;

        /// <summary>Kept within minValue and maxValue.</summary>
        public float value
        {
            get => Mathf.Clamp(current, minValue, maxValue);
            set => current = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        /// <summary>The chosen option's index, -1 while a placeholder shows no choice.</summary>
        public int value;
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeProfile : ScriptableObject
    {
        readonly List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        /// <summary>(host) Adds an override to the profile.</summary>
        public T Add<T>() where T : VolumeComponent, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Bloom : VolumeComponent { }
    public class ColorAdjustments : VolumeComponent { }
    public class FilmGrain : VolumeComponent { }
}
