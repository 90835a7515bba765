// Stands in for InControl's InputManager and InputDevice: no game pad is ever attached.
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

		public InputDevice(string name)
		{
			Name = name;
		}
	}

	public static class InputManager
	{
#pragma warning disable 67
		public static event Action<InputDevice> OnActiveDeviceChanged;
#pragma warning restore 67
		public static InputDevice ActiveDevice { get { return InputDevice.Null; } }
		public static ReadOnlyCollection<InputDevice> Devices { get; } = new List<InputDevice>().AsReadOnly();

		// One tick a frame, as InControl's update loop counts them; 0 means "never".
		internal static ulong CurrentTick { get { return (ulong)Time.frameCount + 1; } }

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
