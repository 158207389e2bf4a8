// Stand-in for the Unity engine (UnityEngine): Gizmos, GUI and GUILayout; nothing is drawn, calls are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GizmoCall
    {
        public string Kind;
        public Vector3 A, B;
        public float Radius;
        public Color Color;
        public override string ToString() =>
            Kind == "DrawWireSphere" ? Kind + ":" + A + "," + Radius.ToString(System.Globalization.CultureInfo.InvariantCulture) : Kind + ":" + A + "," + B;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static List<GizmoCall> Calls { get; } = new List<GizmoCall>();

        public static void DrawRay(Vector3 from, Vector3 direction) => Calls.Add(new GizmoCall { Kind = "DrawRay", A = from, B = direction, Color = color });
        public static void DrawWireSphere(Vector3 center, float radius) => Calls.Add(new GizmoCall { Kind = "DrawWireSphere", A = center, Radius = radius, Color = color });

        internal static void ResetState() { Calls.Clear(); color = Color.white; }
    }

    public static class GUI
    {
        // The text of every label drawn.
        public static List<string> Labels { get; } = new List<string>();
        /// <summary>
        /// This stub records a label from any caller, whereas Unity allows GUI calls only from
        /// inside OnGUI.
        /// </summary>
        public static void Label(Rect position, string text) => Labels.Add(text);
        internal static void ResetState() { Labels.Clear(); GUILayout.SetToolbarClick(-1); }
    }

    public static class GUILayout
    {
        static int click = -1;
        // Host side: the next Toolbar call answers this button once (-1 = no click).
        public static void SetToolbarClick(int index) => click = index;
        public static int Toolbar(int selected, string[] texts)
        {
            if (click < 0 || texts == null || click >= texts.Length) return selected;
            int c = click; click = -1;
            return c;
        }
    }
}
