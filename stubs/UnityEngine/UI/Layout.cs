// Stands in for UnityEngine.UI ScrollRect, LayoutElement, HorizontalLayoutGroup and UnityEngine Canvas, CanvasGroup, RectOffset, TextAnchor (values only; no layout pass).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Layout settings are only stored. ScrollRect's position is a stored value that is not tied to
	/// its content or viewport, so setting normalizedPosition or velocity moves no RectTransform,
	/// whereas Unity moves the content to match.
	/// </summary>
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		[field: SerializeField] public float alpha { get; set; } = 1f;
	}
}

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
	{
		[field: SerializeField] public RectOffset padding { get; set; } = new RectOffset();
		[field: SerializeField] public float spacing { get; set; }
		[field: SerializeField] public TextAnchor childAlignment { get; set; }
		[field: SerializeField] public bool childForceExpandWidth { get; set; } = true;
		[field: SerializeField] public bool childForceExpandHeight { get; set; } = true;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	// The scroll position is kept as a value; onValueChanged fires in LateUpdate after it changes, as Unity's does.
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[field: SerializeField] public RectTransform content { get; set; }
		[field: SerializeField] public RectTransform viewport { get; set; }
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public Vector2 velocity { get; set; }

		Vector2 position = new Vector2(0f, 1f), reported = new Vector2(0f, 1f);
		public Vector2 normalizedPosition { get => position; set => position = value; }
		public float verticalNormalizedPosition { get => position.y; set => position.y = value; }

		void LateUpdate()
		{
			if (position == reported) return;
			reported = position;
			m_OnValueChanged.Invoke(position);
		}
	}
}
