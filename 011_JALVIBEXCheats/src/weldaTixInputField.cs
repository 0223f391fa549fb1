/*
 * Binds a Unity InputField to one int, float or string value through a getter delegate and a
 * setter delegate. SetVariable stores the delegates, picks the value type and input content type,
 * and shows the current value. Update then refreshes the text from the getter in every frame where
 * the field is not focused. The onEndEdit listener added in Awake parses the typed text and passes
 * the result to the setter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALVIBEX.Cheats
{
    public class weldaTixInputField : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private RectTransform m_RectTransform = null;

        [SerializeField]
        private Text m_Text = null;

        [SerializeField]
        private InputField m_InputField = null;

        /// <summary>
        /// Picks which pair of delegates Update and UpdateVariable use. It defaults to INT, but
        /// with no delegates set, that path does nothing.
        /// </summary>
        private VariableType m_Type;
        private Func<int> m_IntVariable = null;
        private Func<float> m_FloatVariable = null;
        private Func<string> m_StringVariable = null;
        private Action<int> m_IntCallback = null;
        private Action<float> m_FloatCallback = null;
        private Action<string> m_StringCallback = null;

        /// <summary>
        /// InputField's RectTransform
        /// </summary>
        public RectTransform RectTransform
        {
            get { return m_RectTransform; }
        }

        /// <summary>
        /// InputField's Text Variable
        /// </summary>
        public Text Text
        {
            get { return m_Text; }
        }

        /// <summary>
        /// InputField's Unity InputField
        /// </summary>
        public InputField InputField
        {
            get { return m_InputField; }
        }

        #endregion

        #region Monobehaviours

        private void Awake()
        {
            m_InputField.onEndEdit.AddListener(UpdateVariable);
        }

        private void Update()
        {
            // Skipping the refresh while focused keeps the getter from overwriting text still
            // being typed; once focus is lost, a change made elsewhere shows up within a frame.
            if(!m_InputField.isFocused)
            {
                switch(m_Type)
                {
                    case VariableType.INT:
                        if(m_IntVariable != null)
                            m_InputField.text = m_IntVariable().ToString();
                        break;
                    case VariableType.FLOAT:
                        if(m_FloatVariable != null)
                            m_InputField.text = m_FloatVariable().ToString();
                        break;
                    case VariableType.STRING:
                        // A null string from the getter is shown as empty text.
                        if(m_StringVariable != null)
                            m_InputField.text = m_StringVariable() ?? string.Empty;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Runs when editing ends. Text that does not parse, such as an empty int field, calls no
        /// setter, and when a getter is set, the next unfocused Update puts its value back.
        /// </summary>
        private void UpdateVariable(string a_Value)
        {
            switch(m_Type)
            {
                case VariableType.INT:
                    int intValue;
                    if(m_IntCallback != null && int.TryParse(a_Value, out intValue))
                        m_IntCallback(intValue);
                    break;
                case VariableType.FLOAT:
                    float floatValue;
                    // float.TryParse and the ToString calls in Update both use the current
                    // culture, so shown and typed decimals use the same separator.
                    if(m_FloatCallback != null && float.TryParse(a_Value, out floatValue))
                        m_FloatCallback(floatValue);
                    break;
                case VariableType.STRING:
                    if(m_StringCallback != null)
                        m_StringCallback(a_Value);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Set the variable this field represents
        /// </summary>
        /// <param name="a_Variable">Function to return the variable's value</param>
        /// <param name="a_Callback">Function to assign the variable's value</param>
        public void SetVariable(Func<int> a_Variable, Action<int> a_Callback)
        {
            m_IntVariable = a_Variable;
            m_IntCallback = a_Callback;
            // m_Type decides which delegates are used, so a later SetVariable call of another type
            // takes over even though the earlier delegates stay stored.
            m_Type = VariableType.INT;
            // IntegerNumber restricts the characters that can be typed; a number too large for int
            // still fails TryParse and is dropped.
            InputField.contentType = InputField.ContentType.IntegerNumber;
            // The value is shown at once rather than waiting for the next Update.
            if(a_Variable != null)
                m_InputField.text = a_Variable().ToString();
        }

        /// <summary>
        /// Set the variable this field represents
        /// </summary>
        /// <param name="a_Variable">Function to return the variable's value</param>
        /// <param name="a_Callback">Function to assign the variable's value</param>
        public void SetVariable(Func<float> a_Variable, Action<float> a_Callback)
        {
            m_FloatVariable = a_Variable;
            m_FloatCallback = a_Callback;
            m_Type = VariableType.FLOAT;
            InputField.contentType = InputField.ContentType.DecimalNumber;
            if(a_Variable != null)
                m_InputField.text = a_Variable().ToString();
        }

        /// <summary>
        /// Set the variable this field represents
        /// </summary>
        /// <param name="a_Variable">Function to return the variable's value</param>
        /// <param name="a_Callback">Function to assign the variable's value</param>
        public void SetVariable(Func<string> a_Variable, Action<string> a_Callback)
        {
            m_StringVariable = a_Variable;
            m_StringCallback = a_Callback;
            m_Type = VariableType.STRING;
            InputField.contentType = InputField.ContentType.Standard;
            if(a_Variable != null)
                m_InputField.text = a_Variable() ?? string.Empty;
        }

        private enum VariableType
        {
            INT, FLOAT, STRING
        }

        #endregion
    }
}
