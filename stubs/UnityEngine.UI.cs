// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems). Not the
// real UI: the components keep their values for the host to show; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable() { current = this; }

        /// <summary>True while the host's touch is on a UI element.</summary>
        public bool IsPointerOverGameObject(int pointerId) { return Input.overUI; }
    }
}
