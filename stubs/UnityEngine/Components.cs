// Stand-in for UnityEngine (Unity engine API): Animation, Animator, ParticleSystem, AudioSource/AudioClip, Canvas, UI.RawImage.
namespace UnityEngine
{
    /// <summary>Legacy animation: a played clip runs for clipLength seconds; when it ends, its events (Resources/AnimationEvents.txt:
    /// one line per event, clip name then method name) are sent to this object as Unity sends animation events.
    /// A MonoBehaviour here only so that the player loop steps it.</summary>
    public class Animation : MonoBehaviour
    {
        [SerializeField] float clipLength = 1f;
        [SerializeField] string defaultClip = "";
        string playing;
        float endsAt;
        public bool isPlaying => playing != null && isActiveAndEnabled && Time.time < endsAt;
        /// <summary>Plays the default clip; without one, nothing (as Unity).</summary>
        public bool Play() => defaultClip != "" && Play(defaultClip);
        public bool Play(string name)
        {
            if (!isActiveAndEnabled) return false;
            playing = name;
            endsAt = Time.time + clipLength;
            return true;
        }

        void Update()
        {
            if (playing == null || Time.time < endsAt) return;
            string clip = playing;
            playing = null;
            foreach (string line in Resources.Load<TextAsset>("AnimationEvents").text.Split('\n'))
                if (line.Split(' ')[0] == clip) SendMessage(line.Split(' ')[1].Trim());
        }
    }

    /// <summary>Keeps the state it was told to play.</summary>
    public class Animator : Behaviour
    {
        internal string state { get; private set; }
        public void Play(string stateName) => state = stateName;
        public void Stop() => state = null;
        public void Rebind() => state = null;
    }

    /// <summary>Emits for duration seconds after Play.</summary>
    public class ParticleSystem : Component
    {
        [SerializeField] float duration = 1f;
        bool started;
        float endsAt;
        public bool isPlaying => started && gameObject.activeInHierarchy && Time.time < endsAt;
        public void Play() { started = true; endsAt = Time.time + duration; }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds: a WAV's data size over its byte rate, 1 for other formats.</summary>
        public float length { get; }
        internal AudioClip(byte[] file)
        {
            bool wav = file.Length > 44 && file[8] == 'W' && file[9] == 'A' && file[10] == 'V' && file[11] == 'E';
            length = wav ? (file.Length - 44) / (float)System.Math.Max(1, System.BitConverter.ToInt32(file, 28)) : 1f;
        }
    }

    /// <summary>Plays nothing audible; keeps what is playing for clip.length seconds.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        float endsAt = -1f;
        public void Play() => endsAt = Time.time + (clip != null ? clip.length : 0f);
        /// <summary>Plays a clip over the current one; while it lasts the source counts as playing.</summary>
        public void PlayOneShot(AudioClip shot) { if (shot != null && isActiveAndEnabled) endsAt = Mathf.Max(endsAt, Time.time + shot.length); }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
    }

    /// <summary>Draws nothing; holds its own material.</summary>
    public class Renderer : Component
    {
        Material mat;
        public Material material => mat ??= new Material { name = name };
    }

    public class Canvas : Behaviour
    {
        internal override void Attach(GameObject g) { base.Attach(g); g.UseRectTransform(new Vector2(Screen.width, Screen.height)); }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
    }
}
