// Stands in for InControl's InputManager and InputDevice: a game pad is attached by the host's `pad` lines (left stick and held buttons).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None");
		public string Name { get; private set; }

		Vector2 stick;
		readonly HashSet<InputControlType> buttons = new HashSet<InputControlType>();
		// The tick each control last changed its pressed state.
		readonly Dictionary<InputControlType, ulong> changedTick = new Dictionary<InputControlType, ulong>();

		public InputDevice(string name)
		{
			Name = name;
		}

		// How far the control is pushed, 0 to 1: a stick direction by its axis, a button 1 while held.
		internal float Value(InputControlType control)
		{
			return Value(control, stick, buttons);
		}

		static float Value(InputControlType control, Vector2 stick, HashSet<InputControlType> buttons)
		{
			switch (control)
			{
				case InputControlType.LeftStickLeft: return Mathf.Max(0f, -stick.x);
				case InputControlType.LeftStickRight: return Mathf.Max(0f, stick.x);
				case InputControlType.LeftStickUp: return Mathf.Max(0f, stick.y);
				case InputControlType.LeftStickDown: return Mathf.Max(0f, -stick.y);
			}
			return buttons.Contains(control) ? 1f : 0f;
		}

		internal bool ChangedThisTick(InputControlType control)
		{
			ulong tick;
			return changedTick.TryGetValue(control, out tick) && tick == InputManager.CurrentTick;
		}

		// Host: the stick and the held buttons from the next frame on.
		internal void Set(Vector2 newStick, HashSet<InputControlType> held)
		{
			foreach (InputControlType control in Enum.GetValues(typeof(InputControlType)))
				if ((Value(control) > 0f) != (Value(control, newStick, held) > 0f)) changedTick[control] = InputManager.CurrentTick;
			stick = newStick;
			buttons.Clear();
			buttons.UnionWith(held);
		}
	}

	public static class InputManager
	{
		public static event Action<InputDevice> OnActiveDeviceChanged;
		static InputDevice pad;
		public static InputDevice ActiveDevice { get { return pad ?? InputDevice.Null; } }
		static readonly List<InputDevice> devices = new List<InputDevice>();
		public static ReadOnlyCollection<InputDevice> Devices { get; } = devices.AsReadOnly();

		// One tick a frame, as InControl's update loop counts them; 0 means "never".
		internal static ulong CurrentTick { get { return (ulong)Time.frameCount + 1; } }

		// Host (not InControl): attaches the pad on first use, then sets its left stick (-1 to 1) and the buttons held
		// (InputControlType names) until the next call.
		public static void HostPad(float x, float y, string[] heldButtons)
		{
			HashSet<InputControlType> held = new HashSet<InputControlType>();
			foreach (string b in heldButtons) held.Add((InputControlType)Enum.Parse(typeof(InputControlType), b, true));
			if (pad == null)
			{
				pad = new InputDevice("Game Pad");
				devices.Add(pad);
				OnActiveDeviceChanged?.Invoke(pad);
			}
			pad.Set(new Vector2(Mathf.Clamp(x, -1f, 1f), Mathf.Clamp(y, -1f, 1f)), held);
		}

		static int mouseFrame = -1;
		static Vector3 lastMousePosition, mouseDelta;

		// How far the mouse moved since the frame it was last read (touches move it too).
		internal static Vector3 MouseDelta
		{
			get
			{
				if (mouseFrame != Time.frameCount)
				{
					Vector3 position = Input.mousePosition;
					mouseDelta = mouseFrame < 0 ? Vector3.zero : position - lastMousePosition;
					lastMousePosition = position;
					mouseFrame = Time.frameCount;
				}
				return mouseDelta;
			}
		}
	}
}
