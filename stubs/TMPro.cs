// A plain stand-in for TextMesh Pro's UI types in the Unity engine API, not the package: only what
// the scripts in src/ call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		public string text = "";
	}

	public class TMP_Dropdown : MonoBehaviour
	{
		public class OptionData
		{
			public string text;
		}

		public class DropdownEvent : UnityEvent<int> { }

		private int selected;
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		public TMP_Text captionText = new TMP_Text();

		// Setting another listed option shows it and raises onValueChanged, as a user's pick does.
		public int value
		{
			get => selected;
			set
			{
				int option = Math.Max(0, Math.Min(value, options.Count - 1));
				if (option == selected) return;
				selected = option;
				RefreshShownValue();
				onValueChanged.Invoke(option);
			}
		}

		// Empties the list and the caption and goes back to the first option without raising onValueChanged.
		public void ClearOptions()
		{
			options.Clear();
			selected = 0;
			RefreshShownValue();
		}

		// The caption shows the selected option; options added to the list directly are not shown before this.
		public void RefreshShownValue() => captionText.text = options.Count > 0 ? options[selected].text : "";
	}
}
