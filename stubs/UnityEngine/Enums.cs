// Stand-in for the Unity engine (UnityEngine): small enums (Space, LogType, SendMessageOptions,
// SystemLanguage, RuntimePlatform).
namespace UnityEngine
{
    public enum Space { World, Self }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Russian = 30, Spanish = 34, Ukrainian = 37, Unknown = 42 }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
}
