// Stand-in for the Unity engine (UnityEngine): Cloth, the legacy ParticleEmitter and ParticleSystem; they keep values, simulate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Cloth : Component
    {
        public Vector3 externalAcceleration;
    }

    public class ParticleEmitter : Component
    {
        public Vector3 worldVelocity;
        public Vector3 localVelocity;
    }

    public class ParticleSystem : Component
    {
        bool playing, paused;
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float startSize = 1f;
        public List<string> Calls { get; } = new List<string>();

        // Starts stopped; Play, Pause and Stop move between the three states.
        public bool isPlaying => playing;
        public bool isPaused => paused;
        public bool isStopped => !playing && !paused;

        public void Play() { playing = true; paused = false; Calls.Add("Play"); }
        public void Stop() { playing = false; paused = false; Calls.Add("Stop"); }
        public void Pause() { if (playing) { playing = false; paused = true; } Calls.Add("Pause"); }
        public void Clear() { Calls.Add("Clear"); }
    }
}
