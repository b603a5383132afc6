// Stand-in for Unity's uGUI (Slider, Text) and EventSystem; headless, nothing is drawn.
namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_MinValue = 0, m_MaxValue = 1, m_Value;
        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public float value
        {
            get => m_Value;
            // Setting the value raises no onValueChanged event here, unlike Unity's Slider.
            set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
        }
    }

    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
