// Stands in for UnityEngine.Input: state the host sets (one touch that also drives mouse button 0, and keys).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		static bool hasTouch;
		static Touch touch;
		static Vector2 mouse;
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => hasTouch ? 1 : 0;
		public static Touch[] touches => hasTouch ? new[] { touch } : new Touch[0];
		public static Touch GetTouch(int index) => hasTouch && index == 0 ? touch : throw new System.ArgumentException("Index out of bounds.");
		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => button == 0 && hasTouch && touch.phase != TouchPhase.Ended;
		public static bool GetMouseButtonDown(int button) => button == 0 && hasTouch && touch.phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && hasTouch && touch.phase == TouchPhase.Ended;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		// Host (not Unity): begins the touch (phase Began) or moves it (Moved, or Stationary if it stays), in screen pixels.
		public static void HostTouch(Vector2 screenPosition)
		{
			if (!hasTouch || touch.phase == TouchPhase.Ended)
				touch = new Touch { fingerId = 0, position = screenPosition, phase = TouchPhase.Began, tapCount = 1 };
			else
			{
				touch.deltaPosition = screenPosition - touch.position;
				touch.position = screenPosition;
				if (touch.phase != TouchPhase.Began) touch.phase = touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
			}
			hasTouch = true;
			mouse = screenPosition;
		}

		// Host: ends the touch (phase Ended for the next frame, then no touch).
		public static void HostRelease()
		{
			if (!hasTouch) return;
			touch.phase = TouchPhase.Ended;
			touch.deltaPosition = Vector2.zero;
		}

		// Host: holds a key down for the next frame (GetKeyDown and GetKey that frame, GetKeyUp the frame after);
		// called again for the following frame, the key stays held (no new GetKeyDown, no GetKeyUp).
		public static void HostKey(KeyCode key)
		{
			if (!up.Remove(key)) down.Add(key);
			held.Add(key);
		}

		internal static void EndFrame()
		{
			if (hasTouch)
			{
				if (touch.phase == TouchPhase.Ended) hasTouch = false;
				else { touch.phase = TouchPhase.Stationary; touch.deltaPosition = Vector2.zero; }
			}
			up.Clear();
			up.UnionWith(held);
			held.Clear();
			down.Clear();
		}

		internal static void Reset()
		{
			hasTouch = false;
			mouse = Vector2.zero;
			held.Clear();
			down.Clear();
			up.Clear();
		}
	}
}
