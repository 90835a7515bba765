// Stands in for UnityEngine.UI.InputField: the text typed in (the host's `type` input line sets it).
using System;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}
}
