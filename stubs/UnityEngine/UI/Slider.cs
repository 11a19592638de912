// Stand-in for Unity's Slider: a value kept between minValue and maxValue (whole if wholeNumbers);
// a change tells onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
  public class Slider : Selectable {
    [Serializable]
    public class SliderEvent : UnityEvent<float> {}

    [SerializeField] float m_MinValue;
    [SerializeField] float m_MaxValue = 1;
    [SerializeField] bool m_WholeNumbers;
    [SerializeField] protected float m_Value;
    [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

    public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

    public float minValue {
      get => m_MinValue;
      set {
        m_MinValue = value;
        setValue(m_Value);
      }
    }

    public float maxValue {
      get => m_MaxValue;
      set {
        m_MaxValue = value;
        setValue(m_Value);
      }
    }

    public bool wholeNumbers {
      get => m_WholeNumbers;
      set {
        m_WholeNumbers = value;
        setValue(m_Value);
      }
    }

    public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => setValue(value); }

    /// <summary>The value as a fraction of the way from minValue to maxValue.</summary>
    public float normalizedValue {
      get => Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value);
      set => this.value = Mathf.Lerp(minValue, maxValue, value);
    }

    float clamp(float input) {
      var v = Mathf.Clamp(input, minValue, maxValue);
      return m_WholeNumbers ? Mathf.Round(v) : v;
    }

    void setValue(float input) {
      var newValue = clamp(input);
      if (m_Value == newValue) return;
      // Only the stored value and the event change here, whereas Unity's Slider also repositions
      // its fill and handle rects on a change.
      m_Value = newValue;
      m_OnValueChanged.Invoke(newValue);
    }
  }
}
