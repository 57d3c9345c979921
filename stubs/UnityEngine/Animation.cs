// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and the Animator: hold
// their clips, states and parameters, and time what plays; nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Playing only marks a state and notes Time.time; a state's time, and whether it still plays,
    /// are worked out from the clock when read, and no clip is sampled onto the object.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        public WrapMode wrapMode { get; set; }

        public bool playAutomatically { get; set; } = true;

        public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
        }

        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

        public AnimationClip GetClip(string name) { return this[name]?.clip; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState other in states) other.playing = false;
            s.playing = true;
            s.startTime = Time.time;
            return true;
        }

        /// <summary>
        /// fadeLength is ignored: the state starts at once and the others stop, whereas Unity
        /// blends them over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop() { foreach (AnimationState s in states) s.playing = false; }

        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.playing = false; }

        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }

        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.IsPlaying(this); }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }

    public sealed class AnimationState
    {
        internal bool playing;
        internal float startTime;

        public AnimationClip clip { get; internal set; }

        public string name { get; set; }

        public float speed { get; set; } = 1f;

        public WrapMode wrapMode { get; set; }

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float time { get { return playing ? (Time.time - startTime) * speed : 0f; } set { startTime = Time.time - value / (speed == 0f ? 1f : speed); } }

        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }

        internal bool IsPlaying(Animation owner)
        {
            if (!playing) return false;
            WrapMode w = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
            return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || time < length;
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class Animator : Behaviour
    {
        string state;

        // No animation runs; the state is held.
        public void Play(string stateName) { state = stateName; }
    }
}
