// Stand-in for Unity's UI (UnityEngine.UI): Text, Button and Slider hold what scripts set and
// read; nothing is drawn. Clicks come from the host through button.onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : MonoBehaviour
    {
        private float m_Value;

        /// <summary>The slider's position, kept within 0..1.</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }
}
