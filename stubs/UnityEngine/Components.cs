// Stand-in for Unity's built-in components that src/ uses: AudioSource (plays nothing; isPlaying follows
// Play/Pause/Stop and the clip's length), Animator and Animation (parameters kept; a scene builder gives them
// the events their clips sent), Canvas, CanvasGroup, ParticleSystem, Gradient.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        float startedAt = -1f;
        float pausedAfter = -1f;

        public bool isPlaying
        {
            get
            {
                if (startedAt < 0 || pausedAfter >= 0 || clip == null) return false;
                return loop || Time.time - startedAt < clip.length;
            }
        }

        public void Play()
        {
            startedAt = pausedAfter >= 0 ? Time.time - pausedAfter : Time.time;
            pausedAfter = -1f;
        }

        public void Pause()
        {
            if (isPlaying) pausedAfter = Time.time - startedAt;
        }

        public void Stop()
        {
            startedAt = -1f;
            pausedAfter = -1f;
        }
    }

    /// <summary>What an animation clip did at a time: send a message to the object (a scene builder's data).</summary>
    [Serializable]
    public class ClipEvent
    {
        public string parameter;
        public string value;
        public float delay;
        public string method;
    }

    public class Animator : Behaviour
    {
        public List<ClipEvent> events = new List<ClipEvent>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<KeyValuePair<float, string>> pending = new List<KeyValuePair<float, string>>();

        /// <summary>Scene data: when the parameter is set to the value (null for a trigger), send method after delay.</summary>
        public void AddEvent(string parameter, object value, float delay, string method)
        {
            events.Add(new ClipEvent { parameter = parameter, value = value == null ? null : value.ToString(), delay = delay, method = method });
        }

        void Raise(string parameter, object value)
        {
            parameters[parameter] = value;
            foreach (ClipEvent e in events)
                if (e.parameter == parameter && (e.value == null || e.value == value.ToString()))
                    pending.Add(new KeyValuePair<float, string>(Time.time + e.delay, e.method));
        }

        public void SetTrigger(string name) { Raise(name, true); }
        public void SetBool(string name, bool value) { Raise(name, value); }
        public void SetInteger(string name, int value) { Raise(name, value); }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        void Update()
        {
            foreach (var p in pending.Where(p => p.Key <= Time.time + 1e-4f).ToList())
            {
                pending.Remove(p);
                gameObject.SendMessage(p.Value);
            }
        }
    }

    [Serializable]
    public class AnimationClipInfo
    {
        public string name;
        public float length;
    }

    public class Animation : Behaviour
    {
        public List<AnimationClipInfo> clips = new List<AnimationClipInfo>();
        float endsAt = -1f;

        /// <summary>Scene data: a clip and its length.</summary>
        public void AddClip(string name, float length)
        {
            clips.Add(new AnimationClipInfo { name = name, length = length });
        }

        /// <summary>
        /// A clip counts as ended once its length has passed, even one that would loop; Unity keeps
        /// isPlaying true for a looping clip.
        /// </summary>
        public bool isPlaying { get { return Time.time < endsAt; } }

        public bool Play(string name)
        {
            AnimationClipInfo clip = clips.FirstOrDefault(c => c.name == name);
            if (clip == null) return false;
            endsAt = Time.time + clip.length;
            return true;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class ParticleSystem : Component
    {
    }

    [Serializable]
    public class Gradient
    {
    }
}
