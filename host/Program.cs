using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start: registers the scene builders, boots scene 0 and runs the frame loop, fed by options or input lines.
public static class Program
{
	// --set KEY=VALUE options: the environment keys the game reads (EnvironmentController).
	public static readonly Dictionary<string, string> settings = new Dictionary<string, string>();
	public static int frames = -1;
	public static int scene = 0;

	public static int Main(string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--scene" && i + 1 < args.Length) scene = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--set" && i + 1 < args.Length)
			{
				string[] kv = args[++i].Split('=', 2);
				settings[kv[0]] = kv.Length > 1 ? kv[1] : "true";
			}
			// As the phone's deep-link plug-in does when a link opens the app: the link in the key DeepLinkController reads.
			else if (args[i] == "--deeplink" && i + 1 < args.Length) PlayerPrefs.SetString("url", args[++i]);
			else if (args[i] == "--platform" && i + 1 < args.Length) Application.platform = Enum.Parse<RuntimePlatform>(args[++i]);
			else { Console.Error.WriteLine("usage: Host [--frames N] [--scene N] [--set KEY=VALUE]... [--deeplink URL] [--platform NAME]"); return 2; }
		}
		Boot();
		if (frames >= 0)
			for (int i = 0; i < frames && !Application.QuitRequested; i++) EngineLoop.Step();
		else
		{
			string line;
			while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
				if (!HostInput.Run(line)) break;
		}
		Shutdown();
		return 0;
	}

	// Registers the scenes and runs the first frame of scene 0, or of the --scene given (tests call it too).
	public static void Boot()
	{
		Scenes.Register();
		foreach (KeyValuePair<string, string> kv in settings) EnvironmentController.addEnvironmentValueForKey(kv.Value, kv.Key);
		EngineLoop.LoadScene(scene);
		EngineLoop.Step();
	}

	// As a phone closes an app: it goes to the background first (the game saves), then quits.
	public static void Shutdown()
	{
		EngineLoop.ApplicationPause(true);
		EngineLoop.ApplicationQuit();
		PlayerPrefs.Save();
	}
}

// Input lines of the host: press NAME, touch X Y, drag X Y, release, key NAME [SECONDS], pad X Y [BUTTON...], type NAME [TEXT],
// wait SECONDS, validate, storeshots, quit.
public static class HostInput
{
	// Returns false when input should end.
	public static bool Run(string line)
	{
		string[] p = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0) return true;
		switch (p[0])
		{
			case "press": press(string.Join(" ", p, 1, p.Length - 1)); EngineLoop.Step(); break;
			case "touch":
			case "drag":
				Vector2 at = new Vector2(F(p[1]) * Screen.width, F(p[2]) * Screen.height);
				Input.HostTouch(at);
				if (p[0] == "touch") pointer(at, ExecuteEvents.pointerDownHandler);
				else pointer(at, ExecuteEvents.dragHandler);
				EngineLoop.Step();
				break;
			case "release":
				Input.HostRelease();
				pointer(Input.mousePosition, ExecuteEvents.pointerUpHandler);
				EngineLoop.Step();
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), p[1], true);
				float held = p.Length > 2 ? F(p[2]) : 0f;
				do { Input.HostKey(key); EngineLoop.Step(); held -= Time.unscaledDeltaTime; } while (held > 1e-4f);
				break;
			case "pad": InControl.InputManager.HostPad(F(p[1]), F(p[2]), p[3..]); EngineLoop.Step(); break;
			case "type": type(p[1], string.Join(" ", p, 2, p.Length - 2)); EngineLoop.Step(); break;
			case "wait": EngineLoop.RunSeconds(F(p[1])); break;
			case "validate": DevTools.Validate(); break;
			case "storeshots": DevTools.StoreShots(); break;
			case "quit": return false;
			default: Console.Error.WriteLine("unknown input: " + line); break;
		}
		return true;
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// The finger's pointer event on the screen-wide touch surfaces under it (the play field's UIEventCollector,
	// the carousels' input capture), as the EventSystem's raycast would deliver it.
	static void pointer<T>(Vector2 at, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
	{
		PointerEventData data = new PointerEventData(EventSystem.current) { position = at };
		foreach (UIEventCollector c in UnityEngine.Object.FindObjectsOfType<UIEventCollector>()) ExecuteEvents.Execute(c.gameObject, data, handler);
		foreach (CarouselUIInputCapture c in UnityEngine.Object.FindObjectsOfType<CarouselUIInputCapture>()) ExecuteEvents.Execute(c.gameObject, data, handler);
	}

	// Text typed into the active InputField named NAME (no text empties it).
	static void type(string name, string text)
	{
		foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>())
			if (f.name.ToLower() == name.ToLower()) { f.text = text; return; }
		Console.Error.WriteLine("type: no active input field named " + name);
	}

	// A submit on the active Button named NAME (case-insensitive, first found), as GameAutoplayer.pressButtonWithName does;
	// the button's other click handlers (DecoupledButtonClickEvent) get the tap's pointer click unless the button is greyed
	// out (not interactable). As on a screen, a panel's buttons take presses once it has moved in.
	public static bool press(string name)
	{
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
			if (b.name.ToLower() == name.ToLower() && !(b.GetComponentInParent<PanelMover>()?.isMovingIn ?? false))
			{
				PointerEventData tap = new PointerEventData(EventSystem.current) { position = b.transform.position };
				foreach (IPointerClickHandler h in b.GetComponents<IPointerClickHandler>())
					if (!(h is Selectable) && b.interactable) h.OnPointerClick(tap);
				return ExecuteEvents.Execute(b.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
			}
		Console.Error.WriteLine("press: no active button named " + name + " on a panel in place");
		return false;
	}
}
