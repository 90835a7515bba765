// Stands in for InControl's player actions and bindings: keys read UnityEngine.Input, mouse bindings its movement, pad bindings the attached pad.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum BindingSourceType { None, DeviceBindingSource, KeyBindingSource, MouseBindingSource }
	/// <summary>
	/// Only the controls this game binds; InControl's enum lists many more.
	/// </summary>
	public enum InputControlType { None, Action1, Action2, Start, Menu, Options, LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight }
	public enum Mouse { None, NegativeX, PositiveX, NegativeY, PositiveY }
	// Names match UnityEngine.KeyCode, which is how a binding finds its key.
	public enum Key { None, Space, Return, UpArrow, DownArrow, LeftArrow, RightArrow, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public class PlayerAction
	{
		public string Name { get; private set; }
		readonly List<KeyCode> keys = new List<KeyCode>();
		readonly List<Mouse> mice = new List<Mouse>();
		readonly List<InputControlType> controls = new List<InputControlType>();

		internal PlayerAction(string name)
		{
			Name = name;
		}

		public void AddDefaultBinding(params Key[] keyCombo)
		{
			// The game binds single keys only.
			KeyCode code;
			// A combo of two or more keys adds nothing here, while InControl binds the
			// combination; a Key named unlike any KeyCode also adds nothing.
			if (keyCombo.Length == 1 && Enum.TryParse(keyCombo[0].ToString(), out code))
			{
				keys.Add(code);
			}
		}

		public void AddDefaultBinding(Mouse control)
		{
			mice.Add(control);
		}

		public void AddDefaultBinding(InputControlType control)
		{
			controls.Add(control);
		}

		bool MouseMoved
		{
			get
			{
				Vector3 d = InputManager.MouseDelta;
				foreach (Mouse m in mice)
				{
					if ((m == Mouse.NegativeX && d.x < 0) || (m == Mouse.PositiveX && d.x > 0) || (m == Mouse.NegativeY && d.y < 0) || (m == Mouse.PositiveY && d.y > 0))
					{
						return true;
					}
				}
				return false;
			}
		}

		bool AnyKey(Func<KeyCode, bool> test)
		{
			foreach (KeyCode k in keys)
			{
				if (test(k))
				{
					return true;
				}
			}
			return false;
		}

		// The attached pad's strongest bound control, 0 to 1.
		float PadValue
		{
			get
			{
				float value = 0f;
				foreach (InputControlType c in controls)
				{
					value = Mathf.Max(value, InputManager.ActiveDevice.Value(c));
				}
				return value;
			}
		}

		// A bound pad control that went down (or up) this tick.
		bool PadChanged(bool down)
		{
			foreach (InputControlType c in controls)
			{
				if (InputManager.ActiveDevice.ChangedThisTick(c) && (InputManager.ActiveDevice.Value(c) > 0f) == down)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsPressed { get { return AnyKey(Input.GetKey) || MouseMoved || PadValue > 0f; } }
		public bool WasPressed { get { return AnyKey(Input.GetKeyDown) || PadChanged(true); } }
		public bool WasReleased { get { return (AnyKey(Input.GetKeyUp) || PadChanged(false)) && !IsPressed; } }
		/// <summary>
		/// Any bound key held, or any mouse motion in a bound direction, gives 1 here; InControl
		/// scales a mouse binding's value by how far the mouse moved.
		/// </summary>
		public float Value { get { return AnyKey(Input.GetKey) || MouseMoved ? 1f : PadValue; } }

		// The source of this frame's input, if any.
		internal BindingSourceType ActiveSource
		{
			get
			{
				if (AnyKey(Input.GetKey) || AnyKey(Input.GetKeyUp))
				{
					return BindingSourceType.KeyBindingSource;
				}
				if (PadValue > 0f || PadChanged(false))
				{
					return BindingSourceType.DeviceBindingSource;
				}
				return MouseMoved ? BindingSourceType.MouseBindingSource : BindingSourceType.None;
			}
		}
	}

	public class PlayerTwoAxisAction
	{
		readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

		internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			this.negativeX = negativeX;
			this.positiveX = positiveX;
			this.negativeY = negativeY;
			this.positiveY = positiveY;
		}

		public float X { get { return positiveX.Value - negativeX.Value; } }
		public float Y { get { return positiveY.Value - negativeY.Value; } }
		public Vector2 Vector { get { return new Vector2(X, Y); } }
	}

	public abstract class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();
		BindingSourceType lastInputType = BindingSourceType.None;
		ulong lastInputTypeChangedTick, updatedTick;

		protected PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction action = new PlayerAction(name);
			actions.Add(action);
			return action;
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
		}

		public BindingSourceType LastInputType { get { Update(); return lastInputType; } }
		public ulong LastInputTypeChangedTick { get { Update(); return lastInputTypeChangedTick; } }

		// Once a tick: the latest action with input sets the source type and stamps the tick.
		void Update()
		{
			ulong tick = InputManager.CurrentTick;
			if (updatedTick == tick)
			{
				return;
			}
			updatedTick = tick;
			foreach (PlayerAction action in actions)
			{
				BindingSourceType source = action.ActiveSource;
				if (source != BindingSourceType.None)
				{
					lastInputType = source;
					lastInputTypeChangedTick = tick;
				}
			}
		}

		public void Destroy()
		{
			actions.Clear();
		}
	}
}
