// Stand-in for the Unity engine's uGUI (UnityEngine.UI): Text and Slider keep their values.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
