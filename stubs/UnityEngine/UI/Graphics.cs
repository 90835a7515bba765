// Stands in for UnityEngine.UI Graphic, Text, Image, RawImage and Text's TextGenerator (values only; nothing is drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[field: SerializeField] public Color color { get; set; } = Color.white;
		[field: SerializeField] public bool raycastTarget { get; set; } = true;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
		[field: SerializeField] public Font font { get; set; }
		[field: SerializeField] public int resizeTextMaxSize { get; set; } = 40;
		// Layout is not computed: the text is one line that starts at its first character.
		public TextGenerator cachedTextGenerator => new TextGenerator();
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}

	public class TextGenerator
	{
		public int lineCount => 1;
		public IList<UILineInfo> lines => new[] { new UILineInfo() };
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] float m_FillAmount = 1f;
		[field: SerializeField] public Sprite sprite { get; set; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class RawImage : MaskableGraphic
	{
		[field: SerializeField] public Texture texture { get; set; }
	}
}
