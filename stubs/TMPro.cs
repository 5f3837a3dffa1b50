// Stand-in for the TextMeshPro package (namespace TMPro): TMP_Text, TextMeshProUGUI, TMP_Dropdown and
// TMP_InputValidator. Nothing is drawn; text and values are kept, and the dropdown fires as in the package.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] string m_text = "";
		[SerializeField] float m_fontSize = 36f;

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
	}

	public class TextMeshProUGUI : TMP_Text { }

	/// <summary>Setting value clamps it to the options and, when it changes, shows the option in captionText and
	/// invokes onValueChanged; with no options it is ignored, as in the package.</summary>
	public class TMP_Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] TMP_Text m_CaptionText;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		public TMP_Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public List<OptionData> options { get { return m_Options ?? (m_Options = new List<OptionData>()); } set { m_Options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); } set { m_OnValueChanged = value; } }

		public int value { get { return m_Value; } set { SetValue(value, true); } }
		public void SetValueWithoutNotify(int input) { SetValue(input, false); }

		void SetValue(int input, bool sendCallback)
		{
			if (input == m_Value || options.Count == 0) return;
			m_Value = Mathf.Clamp(input, 0, options.Count - 1);
			RefreshShownValue();
			if (sendCallback) onValueChanged.Invoke(m_Value);
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
				m_CaptionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text ?? "" : "";
		}

		public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
		public void AddOptions(List<string> options)
		{
			foreach (string s in options) this.options.Add(new OptionData(s));
			RefreshShownValue();
		}
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
	}

	/// <summary>Base of input validators: Validate gets the text, the caret position and the typed character and
	/// returns the character to insert (0 for none).</summary>
	[Serializable]
	public abstract class TMP_InputValidator : ScriptableObject
	{
		public abstract char Validate(ref string text, ref int pos, char ch);
	}
}
