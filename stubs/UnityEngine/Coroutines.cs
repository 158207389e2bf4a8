// Stand-in for the Unity engine (UnityEngine): what a coroutine can yield (WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation, WWW, Coroutine); the runtime in Host.cs steps them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; this.routine = routine; this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // Fetches its URL for real on a background task.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] data;
        string err;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try { data = await client.GetByteArrayAsync(url); }
                catch (Exception e) { err = e.Message; data = new byte[0]; }
                done = true;
            });
        }

        public string url { get; }
        public bool isDone => done;
        /// <summary>
        /// This is only ever 0 or 1, whereas Unity reports partial progress while the download
        /// runs.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public byte[] bytes => done ? data : new byte[0];
        /// <summary>
        /// Before the download ends this gives an empty string, and bytes gives an empty array,
        /// where Unity refuses with a not-ready error.
        /// </summary>
        public string text => done ? Encoding.UTF8.GetString(data) : "";
        public string error => done ? err : null;
    }
}
