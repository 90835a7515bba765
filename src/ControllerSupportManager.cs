using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Add this to an empty GameObject to make the game responding to input from different sources in the same way:
///  * Click/tap in screen with Mouse/Touch
///  * Press keys on Keyboard (configured in InputModuleActions class)
///  * Press buttons on Android TV Remote/Apple TV Remote
///  * Press buttons on PS / Xbox controller (configured in InputModuleActions class)
///
/// Optionally adds PAX arcade keys to allow arcades to interface directly with this game.
/// </summary>
public class ControllerSupportManager : SingletonMono<ControllerSupportManager>
{
	public InControlInputModule InputModule;
	private StandaloneInputModule standaloneInput;

	public enum InputType { MouseOrTouch, Keyboard, Controller };
	public delegate void InputTypeChangedDelegate(InputType inputType);

	/// <summary>
	/// Uses the last non-mouse type, so the reversed setting keeps applying while the mouse is in
	/// use; it is false only before any keyboard or controller input beyond the Keyboard default
	/// set in Awake.
	/// </summary>
	public bool fireIsReversed
	{
		get
		{
			InputType lastNonMouseType = LastNonMouseInputType;
			switch (lastNonMouseType)
			{
				case InputType.Controller:
					return reverseFireGamepadButton;
				case InputType.Keyboard:
					return reverseFireKey;
			}

			return false;
		}
	}

	/// <summary>
	/// With reversal on, releasing the button counts as the press and pressing counts as the
	/// release. Mouse or touch ignores reversal.
	/// </summary>
	public bool fireWasPressed
	{
		get
		{
			switch (LastInputType)
			{
				case InputType.Controller:
					return (!reverseFireGamepadButton && PlayerActions.Fire.WasPressed)
							|| (reverseFireGamepadButton && PlayerActions.Fire.WasReleased);
				case InputType.Keyboard:
					return (!reverseFireKey && PlayerActions.Fire.WasPressed)
							|| (reverseFireKey && PlayerActions.Fire.WasReleased);
				case InputType.MouseOrTouch:
					return PlayerActions.Fire.WasPressed;
			}

			return false;
		}
	}

	/// <summary>
	/// XOR of the reverse flag and the held state: reversed means "held" when the button is up.
	/// Mouse or touch reports only the press frame, not the held state.
	/// </summary>
	public bool fireIsPressed
	{
		get
		{
			switch (LastInputType)
			{
				case InputType.Controller:
					return reverseFireGamepadButton != PlayerActions.Fire.IsPressed;
				case InputType.Keyboard:
					return reverseFireKey != PlayerActions.Fire.IsPressed;
				case InputType.MouseOrTouch:
					return PlayerActions.Fire.WasPressed;
			}

			return false;
		}
	}

	/// <summary>
	/// Mouse or touch returns the press edge here too, so on that input fireWasPressed and
	/// fireWasReleased are true on the same frame.
	/// </summary>
	public bool fireWasReleased
	{
		get
		{
			switch (LastInputType)
			{
				case InputType.Controller:
					return (!reverseFireGamepadButton && PlayerActions.Fire.WasReleased)
							|| (reverseFireGamepadButton && PlayerActions.Fire.WasPressed);
				case InputType.Keyboard:
					return (!reverseFireKey && PlayerActions.Fire.WasReleased)
							|| (reverseFireKey && PlayerActions.Fire.WasPressed);
				case InputType.MouseOrTouch:
					return PlayerActions.Fire.WasPressed;
			}

			return false;
		}
	}

	/// <summary>
	/// UISubmit and Fire share Action1 and Space, so one press both submits the focused UI element
	/// and fires.
	/// </summary>
	public class InputModuleActions : PlayerActionSet
	{
		public PlayerAction UISubmit;
		public PlayerAction UICancel;
		public PlayerAction Menu;
		public PlayerTwoAxisAction Navigate;
		public PlayerAction Fire;

		private PlayerAction NavigateLeft;
		private PlayerAction NavigateRight;
		private PlayerAction NavigateUp;
		private PlayerAction NavigateDown;
		private PlayerAction MouseLeft;
		private PlayerAction MouseRight;
		private PlayerAction MouseUp;
		private PlayerAction MouseDown;

		/// <summary>
		/// Mouse axis actions are created only so that mouse movement is recorded as a mouse
		/// binding source, which is what switches LastInputType to MouseOrTouch.
		/// </summary>
		public InputModuleActions()
		{
			UISubmit = CreatePlayerAction("Submit");
			UICancel = CreatePlayerAction("Cancel");
			Menu = CreatePlayerAction("Menu");

			NavigateLeft = CreatePlayerAction("Navigate Left");
			NavigateRight = CreatePlayerAction("Navigate Right");
			NavigateUp = CreatePlayerAction("Navigate Up");
			NavigateDown = CreatePlayerAction("Navigate Down");
			Navigate = CreateTwoAxisPlayerAction(NavigateLeft, NavigateRight, NavigateDown, NavigateUp);

			Fire = CreatePlayerAction("Fire");

			MouseLeft = CreatePlayerAction("Mouse Left");
			MouseRight = CreatePlayerAction("Mouse Right");
			MouseUp = CreatePlayerAction("Mouse Up");
			MouseDown = CreatePlayerAction("Mouse Down");
		}

		public static InputModuleActions CreateWithDefaultBindings()
		{
			var playerActions = new InputModuleActions();

			playerActions.UISubmit.AddDefaultBinding(InputControlType.Action1); // PS: X   Xbox: A   AppleTV remote: Select
			playerActions.UISubmit.AddDefaultBinding(Key.Space);
			playerActions.UISubmit.AddDefaultBinding(Key.Return);

			playerActions.UICancel.AddDefaultBinding(InputControlType.Action2);  // PS: O   Xbox: B

			playerActions.Menu.AddDefaultBinding(InputControlType.Start);     // Xbox: Start
			playerActions.Menu.AddDefaultBinding(InputControlType.Menu);      // AppleTV remote: Menu button
			playerActions.Menu.AddDefaultBinding(InputControlType.Options);   // PS: Options

			playerActions.NavigateUp.AddDefaultBinding( InputControlType.LeftStickUp); // PS,Xbox: Left stick up
			playerActions.NavigateUp.AddDefaultBinding(Key.UpArrow);

			playerActions.NavigateDown.AddDefaultBinding( InputControlType.LeftStickDown); // PS,Xbox: Left stick down
			playerActions.NavigateDown.AddDefaultBinding(Key.DownArrow);

			playerActions.NavigateLeft.AddDefaultBinding(InputControlType.LeftStickLeft); // PS,Xbox: Left stick left
			playerActions.NavigateLeft.AddDefaultBinding(Key.LeftArrow);

			playerActions.NavigateRight.AddDefaultBinding(InputControlType.LeftStickRight); // PS,Xbox: Left stick right
			playerActions.NavigateRight.AddDefaultBinding(Key.RightArrow);

			playerActions.Fire.AddDefaultBinding(InputControlType.Action1); // PS: X   Xbox: A   AppleTV remote: Select
			playerActions.Fire.AddDefaultBinding(Key.Space);
			playerActions.Fire.AddDefaultBinding(Key.A);

			// Mouse movement as alternate directional controls
			playerActions.MouseUp.AddDefaultBinding(Mouse.PositiveY);
			playerActions.MouseDown.AddDefaultBinding(Mouse.NegativeY);

			playerActions.MouseLeft.AddDefaultBinding(Mouse.NegativeX);
			playerActions.MouseRight.AddDefaultBinding(Mouse.PositiveX);

			return playerActions;
		}

		/// <summary>
		/// Adds to the existing defaults rather than replacing them, so the usual keys keep working
		/// in arcade mode; calling this twice adds the keys twice.
		/// </summary>
		public void AddPaxArcadeKeys(ControllerSupportManager manager)
		{
			MDebug.Log("Adding PAX arcade keys");
			Fire.AddDefaultBinding(manager.arcadeFireKey);

			UISubmit.AddDefaultBinding(manager.arcadeFireKey);

			NavigateUp.AddDefaultBinding(manager.arcadeUpKey);
			NavigateDown.AddDefaultBinding(manager.arcadeDownKey);

			NavigateLeft.AddDefaultBinding(manager.arcadeLeftKey);
			NavigateRight.AddDefaultBinding(manager.arcadeRightKey);
		}
	}


	public float autoFireStartDelay = 0.5f;

	public InputModuleActions PlayerActions { get; private set; }
	public bool ControllerIsPluggedIn { get; private set; }
	public InputType LastInputType { get; private set; }
	public InputType LastNonMouseInputType { get; private set; }
	public bool IsActiveDeviceAppleTvRemote { get; private set; }
	public Key arcadeFireKey;
	public Key arcadeUpKey;
	public Key arcadeDownKey;
	public Key arcadeLeftKey;
	public Key arcadeRightKey;
	public bool reverseFireGamepadButton;
	public bool reverseFireKey;

	public InputTypeChangedDelegate InputTypeChanged;

	/// <summary>
	/// Starts as MouseOrTouch so menus begin with no selection; InputModule must be assigned,
	/// because it is dereferenced here without a null check.
	/// </summary>
	void Awake()
	{
		ControllerIsPluggedIn = false;
		LastInputType = InputType.MouseOrTouch;
		LastNonMouseInputType = InputType.Keyboard;

		standaloneInput = InputModule.GetComponent<StandaloneInputModule>();
	}

	/// <summary>
	/// A fresh action set is built on every enable and destroyed on disable, so arcade keys added
	/// in bootstrapDidComplete are lost after a disable and enable cycle.
	/// </summary>
	void OnEnable()
	{
		PlayerActions = InputModuleActions.CreateWithDefaultBindings();

		if (InputModule != null)
		{
			InputModule.SubmitAction = PlayerActions.UISubmit;
			InputModule.CancelAction = PlayerActions.UICancel;
			InputModule.MoveAction = PlayerActions.Navigate;
		}

		// Listen to InControl's active device changing, so that we can do any special behavior necessary only for specific controllers.
		InputManager.OnActiveDeviceChanged += OnActiveDeviceChanged;
		OnActiveDeviceChanged(InputManager.ActiveDevice);

		updateCoroutine = StartCoroutine(UpdateCoroutine());
	}

	void bootstrapDidComplete()
	{
		if (ConfigurationController.PaxMode)
		{
			PlayerActions.AddPaxArcadeKeys(this);
		}
	}

	void OnDisable()
	{
		PlayerActions.Destroy();
		PlayerActions = null;

		if (InputModule != null)
		{
			InputModule.SubmitAction = null;
			InputModule.CancelAction = null;
			InputModule.MoveAction = null;
		}

		InputManager.OnActiveDeviceChanged -= OnActiveDeviceChanged;

		if (updateCoroutine != null)
		{
			StopCoroutine(updateCoroutine);
			updateCoroutine = null;
		}
	}

	IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			CheckIsControllerPluggedIn();

			InputType newInputType;

			// Any source type other than key, mouse or device, including no input yet, is treated
			// as mouse or touch.
			if (PlayerActions.LastInputType == BindingSourceType.KeyBindingSource)
			{
				newInputType = InputType.Keyboard;
			}
			else if (PlayerActions.LastInputType == BindingSourceType.MouseBindingSource)
			{
				newInputType = InputType.MouseOrTouch;
			}
			else if (PlayerActions.LastInputType == BindingSourceType.DeviceBindingSource)
			{
				newInputType = InputType.Controller;
			}
			else  // PAX ARCADE CHANGE START!
			{
				newInputType = InputType.MouseOrTouch;
			}
			// PAX ARCADE CHANGE END!

			InputModule.enabled = (newInputType != InputType.MouseOrTouch);
			standaloneInput.enabled = (newInputType == InputType.MouseOrTouch);

			// The event fires before LastInputType is updated, so handlers reading the property
			// still see the previous type.
			if (LastInputType != newInputType && InputTypeChanged != null)
			{
				InputTypeChanged(newInputType);
			}

			LastInputType = newInputType;
			if (newInputType != InputType.MouseOrTouch)
			{
				LastNonMouseInputType = newInputType;
			}

			// Each InControl input device tracks the timestamp of the input it got. We watch the last timestamp across any input device to see what tick
			//  the most recent input was on, and then reset some non-critical things that would normally happen over time
			ulong lastInputTick = PlayerActions.LastInputTypeChangedTick;
			// Any new input tick, from any device, stops attract mode.
			if (lastInputTick > prevInputTick)
			{
				prevInputTick = lastInputTick;
				AttractMode.Stop();
			}

			yield return null;
		}
	}

	public void SetFireButtonMode(bool reversed)
	{
		reverseFireGamepadButton = reverseFireKey = reversed;
	}

	/// <summary>
	/// Limited to once per five seconds of real time; the initial negative infinity makes the first
	/// call check right away.
	/// </summary>
	private void CheckIsControllerPluggedIn()
	{
		// We don't need to be doing this every frame that much
		if (Time.realtimeSinceStartup - lastControllerCheckTime < 5.0f)
			return;

		// We try to see if there's some input device that isn't "keyboard" or "mouse", to indicate a controller is plugged in/connected via bluetooth/etc
		var devices = InputManager.Devices;
		int devicesCount = devices.Count;
		bool controllerIsPluggedIn = false;
		for (int i = 0; i < devicesCount; i++)
		{
			var device = devices[i];
			string deviceName = device.Name.ToLower();
			// Any device whose name contains neither "keyboard" nor "mouse" counts as a
			// controller, including remotes.
			if (!deviceName.Contains("keyboard") && !deviceName.Contains("mouse"))
			{
				controllerIsPluggedIn = true;
				break;
			}
		}

		ControllerIsPluggedIn = controllerIsPluggedIn;

		lastControllerCheckTime = Time.realtimeSinceStartup;
	}

	private void OnActiveDeviceChanged(InputDevice newActiveDevice)
	{
		IsActiveDeviceAppleTvRemote = false;
	}

	private float lastControllerCheckTime = float.NegativeInfinity;
	private ulong prevInputTick;
	private Coroutine updateCoroutine;
}
