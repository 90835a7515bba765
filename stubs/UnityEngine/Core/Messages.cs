// Stand-in machinery: finds and calls Unity messages (Awake, Update, SendMessage targets...) by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Methods(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		// The per-frame messages (FixedUpdate, Update, LateUpdate), bound once per behaviour as delegates.
		internal static readonly string[] frameMessages = { "FixedUpdate", "Update", "LateUpdate" };
		internal static Action[] Bind(Behaviour b)
		{
			Action[] r = new Action[frameMessages.Length];
			for (int i = 0; i < r.Length; i++)
				foreach (MethodInfo m in Methods(b.GetType(), frameMessages[i]))
					if (m.GetParameters().Length == 0)
					{
						string name = frameMessages[i];
						r[i] = m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), b) : () => Lifecycle(b, name);
						break;
					}
			return r;
		}

		static MethodInfo Pick(MethodInfo[] ms, object arg, bool hasArg)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) zero ??= m;
				else if (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)) one ??= m;
			}
			return hasArg && arg != null ? one ?? zero : zero ?? one;
		}

		// Calls the message; returns what it returns (null on failure). Exceptions are logged, as Unity does.
		internal static object Call(Component target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Pick(Methods(target.GetType(), name), arg, hasArg);
			return m == null ? null : Invoke(target, m, arg);
		}

		static object Invoke(Component target, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
				return null;
			}
		}

		// A lifecycle message with no argument; a coroutine form (IEnumerator Start) is started.
		internal static void Lifecycle(Behaviour b, string name)
		{
			MethodInfo[] ms = Methods(b.GetType(), name);
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == 0)
				{
					if (Invoke(b, m, null) is IEnumerator e && b is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(e);
					return;
				}
		}

		// Sends to every MonoBehaviour of an active object; true if one had the method.
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			if (!go.components.Exists(c => c is MonoBehaviour && Methods(c.GetType(), name).Length > 0)) return false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = Pick(Methods(c.GetType(), name), arg, true);
				if (m == null) continue;
				any = true;
				Invoke(c, m, arg);
			}
			return any;
		}
	}
}
