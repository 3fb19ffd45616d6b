// Stand-in for Unity's graphics device types, events and UI button, and for TextMeshPro's TMP_Text.
namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null, Vulkan }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = [];

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() => calls.ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new();

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }
}

namespace TMPro
{
    /// <summary>
    /// TMP_Text is abstract in TextMeshPro but concrete here, so it can be added directly.
    /// </summary>
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;
        public bool enableAutoSizing;
        public float fontSizeMin, fontSizeMax;
    }
}
