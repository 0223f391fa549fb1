// Stand-in for TextMeshPro (TMPro): text components keep their text and font; the dropdown keeps options and raises onValueChanged.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject
	{
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected TMP_FontAsset m_fontAsset;

		public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
		public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TMP_InputField : Selectable
	{
		[SerializeField] protected string m_Text = string.Empty;

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	/// <summary>Keeps its options and value; setting value (clamped to the options) raises onValueChanged when it changes.</summary>
	public class TMP_Dropdown : Selectable
	{
		public class OptionData
		{
			[SerializeField] string m_Text;

			public OptionData() { }
			public OptionData(string text) { m_Text = text; }

			public string text { get { return m_Text; } set { m_Text = value; } }
		}

		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] TMP_Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public int value { get { return m_Value; } set { Set(value, true); } }

		public void SetValueWithoutNotify(int input) { Set(input, false); }

		void Set(int input, bool sendCallback)
		{
			if (input == m_Value || m_Options.Count == 0) return;
			m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
			RefreshShownValue();
			if (sendCallback) m_OnValueChanged.Invoke(m_Value);
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText == null) return;
			// An index at or past the option count, or a negative one, shows an empty caption
			// here; Unity's dropdowns clamp the index to the options instead.
			m_CaptionText.text = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? string.Empty : string.Empty;
		}

		public void AddOptions(List<string> options)
		{
			foreach (var o in options) m_Options.Add(new OptionData(o));
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}
	}
}
