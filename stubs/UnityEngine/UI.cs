// A plain stand-in for the Unity engine's UI text and slider, with only the members that the
// scripts call.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
