/*
 * Binds one numeric cheat value to a linked slider and text field. SetVariable stores a getter and
 * a setter callback for an int or a float, and SetValueLimit sets the range that both controls map
 * onto. Each frame, Update reads the getter and writes the text and the slider's 0-to-1 position.
 * User edits flow back through the two UpdateVariable overloads, which parse, clamp or round the
 * input and then call the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace JALVIBEX.Cheats
{
    public class weldaTixSlider : MonoBehaviour
    {
        private enum VariableType { INT, FLOAT }
        [SerializeField]
        private RectTransform m_RectTransform;
        [SerializeField]
        private Text m_Text;
        [SerializeField]
        private InputField m_InputField;
        [SerializeField]
        private Slider m_Slider;
        /// <summary>
        /// Set by the most recent SetVariable call, and it picks which delegate pair is used; it
        /// defaults to INT, the enum's first member.
        /// </summary>
        private VariableType m_Type;
        private Func<int> m_IntVariable;
        private Func<float> m_FloatVariable;
        private Action<int> m_IntCallback;
        private Action<float> m_FloatCallback;
        /// <summary>
        /// Both bounds start at 0 until SetValueLimit runs, and every mapping below reads them.
        /// </summary>
        private float m_MinValue;
        private float m_MaxValue;
        public RectTransform RectTransform { get { return m_RectTransform; } }
        public Text Text { get { return m_Text; } }
        public InputField InputField { get { return m_InputField; } }

        private void Awake()
        {
            // Both widgets feed the same overloaded name: the text field commits when editing
            // ends, and the slider on every value change.
            m_InputField.onEndEdit.AddListener(UpdateVariable);
            m_Slider.onValueChanged.AddListener(UpdateVariable);
        }

        private void Update()
        {
            // Skip the refresh while the user is typing, so the polled value does not overwrite
            // their text.
            if (m_InputField.isFocused)
                return;
            switch (m_Type)
            {
                case VariableType.INT:
                    if (m_IntVariable != null)
                    {
                        m_InputField.text = m_IntVariable().ToString();
                        // Maps the value to a fraction of the range: with limits 0 and 10, a value
                        // of 4 puts the slider at 0.4. Setting the value raises onValueChanged
                        // when it changes, which runs UpdateVariable(float).
                        m_Slider.value = (m_IntVariable() - m_MinValue) / (m_MaxValue - m_MinValue);
                    }
                    break;
                case VariableType.FLOAT:
                    if (m_FloatVariable != null)
                    {
                        m_InputField.text = m_FloatVariable().ToString();
                        m_Slider.value = (m_FloatVariable() - m_MinValue) / (m_MaxValue - m_MinValue);
                    }
                    break;
            }
        }

        private void UpdateVariable(float a_Percentage)
        {
            // This is the inverse of the mapping in Update: with limits 0 and 10, a fraction of
            // 0.27 gives 2.7.
            float value = (m_MaxValue - m_MinValue) * a_Percentage + m_MinValue;
            switch (m_Type)
            {
                case VariableType.INT:
                    // For INT the value is rounded, so 2.7 becomes 3 before it reaches the
                    // callback.
                    int clampedIntValue = Mathf.RoundToInt(value);
                    if (m_IntCallback != null)
                        m_IntCallback(clampedIntValue);
                    break;
                case VariableType.FLOAT:
                    if (m_FloatCallback != null)
                        m_FloatCallback(value);
                    break;
            }
        }

        private void UpdateVariable(string a_Value)
        {
            switch (m_Type)
            {
                case VariableType.INT:
                    int parsedInt;
                    // Unparsable text is ignored, and the callback is not called.
                    if (!int.TryParse(a_Value, out parsedInt))
                        break;
                    // Typed values are clamped to the limits, so typing 15 with limits 0 and 10
                    // sends 10.
                    int value = (int)Mathf.Clamp(parsedInt, m_MinValue, m_MaxValue);
                    if (m_IntCallback != null)
                        m_IntCallback(value);
                    break;
                case VariableType.FLOAT:
                    float parsedFloat;
                    if (!float.TryParse(a_Value, out parsedFloat))
                        break;
                    float clampedValue = Mathf.Clamp(parsedFloat, m_MinValue, m_MaxValue);
                    if (m_FloatCallback != null)
                        m_FloatCallback(clampedValue);
                    break;
            }
        }

        public void SetVariable(Func<int> a_Variable, Action<int> a_Callback)
        {
            m_IntVariable = a_Variable;
            m_IntCallback = a_Callback;
            m_Type = VariableType.INT;
            // Restricts what can be typed to match the int parse done in UpdateVariable(string).
            InputField.contentType = InputField.ContentType.IntegerNumber;
            // Shows the current value right away, instead of waiting for the next Update.
            if (a_Variable != null)
                m_InputField.text = a_Variable().ToString();
        }

        public void SetVariable(Func<float> a_Variable, Action<float> a_Callback)
        {
            m_FloatVariable = a_Variable;
            m_FloatCallback = a_Callback;
            m_Type = VariableType.FLOAT;
            InputField.contentType = InputField.ContentType.DecimalNumber;
            if (a_Variable != null)
                m_InputField.text = a_Variable().ToString();
        }

        public void SetValueLimit(int a_MinValue, int a_MaxValue) { m_MinValue = a_MinValue; m_MaxValue = a_MaxValue; }
        public void SetValueLimit(float a_MinValue, float a_MaxValue) { m_MinValue = a_MinValue; m_MaxValue = a_MaxValue; }
    }
}
