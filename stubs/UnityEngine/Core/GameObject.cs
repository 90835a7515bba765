// Stands in for UnityEngine.GameObject: active state, tag, layer, components, Find, messages by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NoClone] internal List<Component> components = new List<Component>();
		[NoClone] internal bool activeSelfValue = true, isPrefab, dontDestroy;
		/// <summary>
		/// Any string is accepted here, unlike Unity, which reports an error when the tag is not
		/// defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is accepted here, unlike Unity, which only allows layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			SetName(name);
			this.components.Add(new Transform { gameObjectValue = this });
			EngineLoop.Register(this);
			EngineLoop.Register(transform);
			foreach (Type t in components) AddComponent(t);
		}

		// Host helper (not Unity): makes this an inactive prefab; Instantiate gives an active clone of it.
		public GameObject MakePrefab()
		{
			SetActive(false);
			isPrefab = true;
			return this;
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentValue)
					if (!t.gameObjectValue.activeSelfValue) return false;
				return !destroyed;
			}
		}
		public bool isStatic { get; set; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			EngineLoop.Refresh(this);
		}

		/// <summary>
		/// Only compares the strings here, unlike Unity, which also reports an error for an
		/// undefined tag.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform)) return transform.ToRect();
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			components.Add(c);
			EngineLoop.Register(c);
			if (c is Behaviour b) EngineLoop.RefreshOne(b);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) r.Add(t);
			return r.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform.children)
			{
				c = child.gameObjectValue.GetComponentInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			CollectInChildren(r, includeInactive);
			return r.ToArray();
		}
		void CollectInChildren<T>(List<T> r, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (c is T t && !c.destroyed) r.Add(t);
			foreach (Transform child in transform.children)
				child.gameObjectValue.CollectInChildren(r, includeInactive);
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		/// <summary>
		/// Walks up to the root without checking the active state. Unity, by default, skips
		/// components on inactive objects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parentValue)
			{
				Component c = t.gameObjectValue.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInParent<T>()
		{
			List<T> r = new List<T>();
			for (Transform t = transform; t != null; t = t.parentValue)
				r.AddRange(t.gameObjectValue.GetComponents<T>());
			return r.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool any = Messages.Send(this, methodName, parameter);
			foreach (Transform child in transform.children.ToArray())
				any |= child.gameObjectValue.Broadcast(methodName, parameter);
			return any;
		}
		public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parentValue)
				any |= Messages.Send(t.gameObjectValue, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.gameObjects)
			{
				if (go.destroyed || go.GetName() != parts[0] || !go.activeInHierarchy) continue;
				if (name.StartsWith("/") && go.transform.parentValue != null) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		/// <summary>
		/// An undefined tag simply gives null here, unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.gameObjects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject go in EngineLoop.gameObjects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) r.Add(go);
			return r.ToArray();
		}
	}
}
