// Stand-in for the Unity engine (UnityEngine): Camera (rays from its transform and field of view; renders nothing).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        // The first active, enabled camera tagged MainCamera, else the first active one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        public Ray ViewportPointToRay(Vector3 position)
        {
            float sx = 2f * position.x - 1f, sy = 2f * position.y - 1f;
            Quaternion rot = transform.rotation;
            Vector3 pos = transform.position;
            if (orthographic)
            {
                Vector3 local = new Vector3(sx * orthographicSize * aspect, sy * orthographicSize, nearClipPlane);
                return new Ray(pos + rot * local, rot * Vector3.forward);
            }
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            Vector3 dir = new Vector3(sx * t * aspect, sy * t, 1f);
            // The ray starts on the near plane, as in Unity.
            return new Ray(pos + rot * (dir * nearClipPlane), rot * dir);
        }

        // Camera.main is looked up each time, so nothing is cached between tests.
        internal static void ResetState() { }
    }
}
