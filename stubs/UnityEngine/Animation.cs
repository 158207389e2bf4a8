// Stand-in for the Unity engine (UnityEngine): Animator, Animation and AnimationClip; they keep values and record calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public List<string> Calls { get; } = new List<string>();

        public void SetInteger(string name, int value) { ints[name] = value; Calls.Add("SetInteger:" + name + "," + value); }
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
        public void SetBool(string name, bool value) { bools[name] = value; Calls.Add("SetBool:" + name + "," + value); }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) { floats[name] = value; Calls.Add("SetFloat:" + name + "," + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        /// <summary>
        /// This call is only recorded and no trigger is stored, whereas Unity keeps a trigger set
        /// until a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { Calls.Add("SetTrigger:" + name); }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public AnimationClip clip;
        public string lastPlayed;
        public bool isPlaying;
        public List<string> Calls { get; } = new List<string>();

        // Clips are made on demand: the stand-in has no animation assets.
        public AnimationClip GetClip(string name)
        {
            if (!clips.TryGetValue(name, out AnimationClip c)) clips[name] = c = new AnimationClip { name = name };
            return c;
        }

        public bool Play() => Play(clip != null ? clip.name : "");
        public bool Play(string animation)
        {
            Calls.Add("Play:" + animation);
            lastPlayed = animation;
            isPlaying = true;
            // This always returns true, and isPlaying stays set until Stop; Unity returns false
            // for a missing clip and clears isPlaying when the clip ends.
            return true;
        }
        public void Blend(string animation) { Calls.Add("Blend:" + animation); lastPlayed = animation; isPlaying = true; }
        public void Stop() { Calls.Add("Stop"); isPlaying = false; }
    }

    public class AnimationClip : Object
    {
        public float length;
    }
}
