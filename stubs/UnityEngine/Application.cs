// Stand-in for the Unity engine (UnityEngine): Application (levels, platform, language, quit, URLs, log callback).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        static AsyncOperation pendingLoad;
        static int pendingIndex;

        // False: the stand-in cannot vouch for the build.
        public static bool genuine { get; private set; }
        /// <summary>Tests only: sets what <see cref="genuine"/> answers.</summary>
        public static void SetGenuineForTests(bool value) => genuine = value;

        public static string loadedLevelName { get; private set; } = "";
        public static int loadedLevel { get; private set; }
        /// <summary>
        /// This is fixed at Android on any machine, whereas Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; private set; } = SystemLanguage.English;
        public static void SetSystemLanguage(SystemLanguage language) => systemLanguage = language;
        public static bool isQuitRequested { get; private set; }
        public static string lastOpenedURL { get; private set; }

        /// <summary>
        /// This only sets a flag, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => isQuitRequested = true;
        public static void OpenURL(string url)
        {
            // Nothing is opened here; the URL is only recorded and printed.
            lastOpenedURL = url;
            Console.WriteLine("OpenURL: " + url);
        }

        public static void LoadLevel(string name) => LoadLevel(IndexOf(name), name);
        public static void LoadLevel(int index) => LoadLevel(index, index.ToString());
        static void LoadLevel(int index, string label)
        {
            if (!Runtime.LoadScene(index))
                Debug.LogError("Level '" + label + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
        }

        // The level loads at the start of the next frame, then the operation is done.
        public static AsyncOperation LoadLevelAsync(string name) => LoadLevelAsync(IndexOf(name));
        public static AsyncOperation LoadLevelAsync(int index)
        {
            // A second call before the next frame replaces the first load, which then never
            // completes, whereas Unity queues both loads.
            pendingLoad = new AsyncOperation();
            pendingIndex = index;
            return pendingLoad;
        }

        static int IndexOf(string name) => Host.scenes.FindIndex(s => s.Key == name);

        internal static void RunPendingLoads()
        {
            var op = pendingLoad;
            if (op == null) return;
            if (!op.allowSceneActivation) { op.progress = 0.9f; return; }
            pendingLoad = null;
            LoadLevel(pendingIndex, pendingIndex.ToString());
            op.progress = 1f;
            op.isDone = true;
        }

        internal static void SetLoaded(string name, int index) { loadedLevelName = name; loadedLevel = index; }
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ResetState()
        {
            genuine = false;
            loadedLevelName = "";
            loadedLevel = 0;
            systemLanguage = SystemLanguage.English;
            logMessageReceived = null;
            targetFrameRate = -1;
            isQuitRequested = false;
            lastOpenedURL = null;
            pendingLoad = null;
        }
    }
}
