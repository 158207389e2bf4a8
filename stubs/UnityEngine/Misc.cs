// Stand-in for the Unity engine (UnityEngine): JsonUtility.ToJson, SystemInfo (the real machine), Resources, Security.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Public instance fields in declaration order, base class first.
        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            if (obj != null)
            {
                var chain = new List<Type>();
                for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                bool first = true;
                foreach (Type t in chain)
                {
                    // Only public fields are written, whereas Unity also serializes private fields
                    // marked with SerializeField.
                    var fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                    foreach (FieldInfo f in fields)
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                        if (!first) sb.Append(',');
                        first = false;
                        WriteString(sb, f.Name);
                        sb.Append(':');
                        WriteValue(sb, f.GetValue(obj), f.FieldType);
                    }
                }
            }
            sb.Append('}');
        }

        /// <summary>
        /// Any class is written field by field here, and a null one as {}, whereas Unity writes a
        /// nested class only when it is marked Serializable and writes a null one with its default
        /// field values.
        /// </summary>
        static void WriteValue(StringBuilder sb, object v, Type type)
        {
            if (type == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (type == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (type.IsEnum) sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture));
            else if (type == typeof(float)) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double)) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (type.IsPrimitive || type == typeof(decimal)) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (v is IList list)
            {
                Type et = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                sb.Append('[');
                for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); WriteValue(sb, list[i], list[i]?.GetType() ?? et); }
                sb.Append(']');
            }
            else if (type.IsArray || typeof(IList).IsAssignableFrom(type)) sb.Append("[]");
            else WriteObject(sb, v);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")";
        public static string operatingSystem => RuntimeInformation.OSDescription;
        // Nothing is rendered, so there is no graphics device.
        public static string graphicsDeviceName => "None";
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        // Host side: the asset that loading this path returns.
        public static void Register(string path, Object asset) => assets[path] = asset;
        // Done at once; asset is null for an unregistered path, as in Unity.
        public static ResourceRequest LoadAsync(string path)
        {
            assets.TryGetValue(path, out Object a);
            return new ResourceRequest { asset = a, isDone = true, progress = 1f };
        }
    }

    public static class Security
    {
        // No socket policy server is reached.
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) => false;
    }
}
