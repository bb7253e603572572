// Stand-in for the Unity engine's UI components (UnityEngine.UI) and CanvasGroup (UnityEngine): state only, nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value, true); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value, true); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        private void Set(float input, bool notify)
        {
            // Clamps only to the range. Unlike Unity's Slider, there is no wholeNumbers rounding
            // here and no visuals are updated.
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
    }

    public class HorizontalLayoutGroup : Component
    {
        public float spacing { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
    }
}
