// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; nothing is heard, calls are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool isPlaying;
        public List<string> Calls { get; } = new List<string>();

        public void Play() { Calls.Add("Play:" + (clip != null ? clip.name : "")); isPlaying = true; }
        public void Stop() { Calls.Add("Stop"); isPlaying = false; }
        public void PlayOneShot(AudioClip c) { Calls.Add("PlayOneShot:" + (c != null ? c.name : "")); }
    }

    public class AudioClip : Object
    {
        public float length;
    }
}
