// Stands in for UnityEngine.Object: Unity's null rules, deferred Destroy, Instantiate (deep clone), FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Marks stand-in bookkeeping fields that Instantiate must not copy.
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class NoCloneAttribute : Attribute { }

	public class Object
	{
		static int nextId;
		[NoClone] int id = --nextId;
		[NoClone] string m_name = "";
		[NoClone] internal bool destroyed, destroyPending;

		internal virtual string GetName() => m_name;
		internal virtual void SetName(string n) { m_name = n; }
		public string name { get => GetName(); set => SetName(value); }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => id;
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
		public override int GetHashCode() => id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) { if (!IsNull(obj)) EngineLoop.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the object's hierarchy. Unity instead warns and keeps nothing when
			// it is given a non-root object.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, true, null, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloner.Clone(original, parent, worldPositionStays, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			if (typeof(Component).IsAssignableFrom(type))
			{
				foreach (Component c in EngineLoop.OfType(type))
					if (!c.destroyed && c.gameObjectValue.activeInHierarchy) return c;
				return null;
			}
			foreach (GameObject go in EngineLoop.gameObjects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (typeof(Component).IsAssignableFrom(type))
			{
				foreach (Component c in EngineLoop.OfType(type))
					if (!c.destroyed && c.gameObjectValue.activeInHierarchy) found.Add(c);
				return found.ToArray();
			}
			foreach (GameObject go in EngineLoop.gameObjects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
