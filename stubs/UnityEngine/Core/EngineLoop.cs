// Stand-in machinery (not a Unity name): the object registry, scene loading and the frame loop the host drives.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal enum Phase { Idle, Load, Start, FixedUpdate, Triggers, Update, Coroutines, Invokes, LateUpdate, EndOfFrame, Destroy }
		internal static Phase phase;
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		sealed class InvokeEntry { public MonoBehaviour target; public string method; public float time, repeat; public bool cancelled; }
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		static int pendingScene = -1;
		internal static int suspend;
		internal static Scene activeScene = new Scene(-1, "");

		// Runs each frame after the triggers, before Update (for stand-ins that need per-frame work).
		public static event Action OnBeforeUpdate;

		public static void RegisterScene(int buildIndex, string name, Action builder) { scenes[buildIndex] = (name, builder); }
		internal static int SceneIndex(string name)
		{
			foreach (var kv in scenes) if (kv.Value.name == name) return kv.Key;
			return -1;
		}
		internal static string SceneName(int index) => scenes.TryGetValue(index, out var s) ? s.name : "";

		// Loads the scene at the start of the next frame (as Unity does).
		public static void LoadScene(int buildIndex) { pendingScene = buildIndex; }
		internal static AsyncOperation LoadSceneAsync(int buildIndex)
		{
			AsyncOperation op = new AsyncOperation();
			pendingOps.Add(op);
			LoadScene(buildIndex);
			return op;
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
		public static void RunSeconds(float unscaledSeconds)
		{
			for (float t = 0f; t < unscaledSeconds - 1e-4f; t += Time.frameStep) Step();
		}

		public static void Step()
		{
			if (pendingScene >= 0) ApplySceneLoad();
			phase = Phase.Start;
			foreach (Behaviour b in behaviours.ToArray())
				if (b.live && !b.started && !b.destroyed && b is MonoBehaviour)
				{
					b.started = true;
					Messages.Lifecycle(b, "Start");
				}
			phase = Phase.FixedUpdate;
			// FixedUpdate runs exactly once per step here, whereas Unity runs it zero or more
			// times per frame to keep a fixed timestep.
			CallAll(0);
			phase = Phase.Triggers;
			Physics.StepTriggers();
			Physics2D.Step();
			try { OnBeforeUpdate?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
			phase = Phase.Update;
			CallAll(1);
			phase = Phase.Coroutines;
			RunCoroutines(false);
			phase = Phase.Invokes;
			RunInvokes();
			phase = Phase.LateUpdate;
			CallAll(2);
			phase = Phase.EndOfFrame;
			RunCoroutines(true);
			phase = Phase.Destroy;
			// Objects queued by Destroy are removed only after the end-of-frame coroutines have
			// run. In Unity, destruction happens before rendering, so it comes ahead of
			// WaitForEndOfFrame coroutines.
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			Compact();
			Input.EndFrame();
			Time.Advance();
			phase = Phase.Idle;
		}

		static void CallAll(int message)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.live || !b.started || b.destroyed) continue;
				Action a = (b.frameCalls ??= Messages.Bind(b))[message];
				if (a == null) continue;
				try { a(); }
				catch (Exception e) { Debug.LogException(e, b); }
			}
		}

		static void Compact()
		{
			gameObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(i => i.cancelled);
			foreach (var list in byType.Values) list.RemoveAll(c => c.destroyed);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.Stop(); continue; }
				if (c.Ready(endOfFrame)) c.Advance();
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && !c.done && match(c)) c.Stop();
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			foreach (InvokeEntry i in invokes)
				if (i.target == (object)target && (method == null || i.method == method)) i.cancelled = true;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (i.cancelled) continue;
				if (i.target.destroyed) { i.cancelled = true; continue; }
				if (Time.time < i.time) continue;
				if (i.repeat > 0f) i.time += i.repeat; else i.cancelled = true;
				Messages.Call(i.target, i.method, null, false);
			}
		}

		internal static void Register(GameObject go) { gameObjects.Add(go); }
		// Components by type, for FindObjectOfType; a type's list is made on first use and kept up to date.
		static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
		internal static List<Component> OfType(Type t)
		{
			if (byType.TryGetValue(t, out var list)) return list;
			list = new List<Component>();
			foreach (GameObject go in gameObjects)
				foreach (Component c in go.components)
					if (!c.destroyed && t.IsInstanceOfType(c)) list.Add(c);
			return byType[t] = list;
		}

		internal static void Register(Component c)
		{
			foreach (var kv in byType)
				if (kv.Key.IsInstanceOfType(c)) kv.Value.Add(c);
			if (c is Behaviour b) behaviours.Add(b);
			if (c is Collider col) colliders.Add(col);
		}

		// Brings every behaviour of the hierarchy in line with its active/enabled state (Awake, OnEnable, OnDisable).
		internal static void Refresh(GameObject go)
		{
			if (suspend > 0 || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b) RefreshOne(b);
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObjectValue);
		}

		internal static void RefreshOne(Behaviour b)
		{
			if (suspend > 0 || b.destroyed) return;
			bool active = b.gameObjectValue.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Messages.Lifecycle(b, "Awake");
				if (b.destroyed) return;
				active = b.gameObjectValue.activeInHierarchy;
			}
			bool live = active && b.enabledValue;
			if (live && !b.live) { b.live = true; Messages.Lifecycle(b, "OnEnable"); }
			else if (!live && b.live) { b.live = false; Messages.Lifecycle(b, "OnDisable"); }
			if (!active && b is MonoBehaviour mb) StopCoroutines(mb, c => true);
		}

		internal static void QueueDestroy(Object o)
		{
			if (o.destroyPending) return;
			o.destroyPending = true;
			pendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is Behaviour b && b.live) { b.live = false; Messages.Lifecycle(b, "OnDisable"); }
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is Behaviour b && b.awoken && !b.destroyed) Messages.Lifecycle(b, "OnDestroy");
				go.transform.parentValue?.children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components) c.destroyed = true;
					g.destroyed = true;
				}
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component comp)
			{
				if (comp is Behaviour b)
				{
					if (b.live) { b.live = false; Messages.Lifecycle(b, "OnDisable"); }
					if (b.awoken) Messages.Lifecycle(b, "OnDestroy");
				}
				comp.gameObjectValue.components.Remove(comp);
				comp.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform c in go.transform.children) Collect(c.gameObjectValue, all);
		}

		static void ApplySceneLoad()
		{
			int index = pendingScene;
			pendingScene = -1;
			phase = Phase.Load;
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.destroyed && go.transform.parentValue == null && !go.dontDestroy) DestroyNow(go);
			pendingDestroy.RemoveAll(o => o.destroyed);
			Compact();
			activeScene = new Scene(index, SceneName(index));
			Time.levelLoadTime = Time.time;
			if (scenes.TryGetValue(index, out var scene))
			{
				suspend++;
				try { scene.build(); }
				catch (Exception e) { Debug.LogException(e); }
				finally { suspend--; }
			}
			else Debug.LogError("Scene with build index " + index + " couldn't be loaded (no builder registered).");
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.destroyed && go.transform.parentValue == null) Refresh(go);
			foreach (AsyncOperation op in pendingOps) op.Finish();
			pendingOps.Clear();
		}

		// Tests: destroys every object (also DontDestroyOnLoad ones), clears the loop and resets Time and Input. Scenes stay registered.
		public static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.destroyed && go.transform.parentValue == null) DestroyNow(go);
			gameObjects.Clear();
			byType.Clear();
			behaviours.Clear();
			colliders.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			pendingOps.Clear();
			pendingScene = -1;
			suspend = 0;
			activeScene = new Scene(-1, "");
			phase = Phase.Idle;
			Physics.ResetTriggers();
			Physics2D.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			Application.quitRequested = false;
		}

		public static void ApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);
		public static void ApplicationQuit() => SendToAll("OnApplicationQuit", null);
		static void SendToAll(string message, object arg)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed && b is MonoBehaviour && b.gameObjectValue.activeInHierarchy)
					Messages.Call(b, message, arg, arg != null);
		}
	}
}
