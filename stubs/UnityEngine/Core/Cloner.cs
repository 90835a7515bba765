// Stand-in machinery: Instantiate's deep clone (serialized fields copied, references inside the clone remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly stubs = typeof(Object).Assembly;
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			EngineLoop.suspend++;
			GameObject root;
			try
			{
				root = CloneTree(src, map);
				foreach (var kv in map)
					if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
				root.name = src.name + "(Clone)";
				root.activeSelfValue = src.isPrefab || src.activeSelfValue;
				Transform t = root.transform, s = src.transform;
				if (parent != null && !worldStays && pos == null) t.SetParent(parent, false);
				else
				{
					t.position = pos ?? s.position;
					t.rotation = rot ?? s.rotation;
					if (parent != null) t.SetParent(parent, true);
				}
			}
			finally { EngineLoop.suspend--; }
			EngineLoop.Refresh(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue, isStatic = src.isStatic };
			if (src.transform is RectTransform) g.transform.ToRect();
			map[src] = g;
			map[src.transform] = g.transform;
			for (int i = 1; i < src.components.Count; i++)
			{
				Component sc = src.components[i];
				if (sc.destroyed) continue;
				Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
				c.gameObjectValue = g;
				g.components.Add(c);
				EngineLoop.Register(c);
				map[sc] = c;
			}
			foreach (Transform child in src.transform.children)
			{
				Transform ct = CloneTree(child.gameObjectValue, map).transform;
				ct.parentValue = g.transform;
				g.transform.children.Add(ct);
			}
			return g;
		}

		static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsDefined(typeof(NoCloneAttribute)) || f.IsInitOnly && t.Assembly != stubs) continue;
					// Classes in the stub assembly have every field copied except those marked
					// NoClone, private and readonly ones included; other classes have only public
					// or SerializeField fields of serializable types copied, following Unity's
					// serializer.
					if (t.Assembly == stubs || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType)))
						list.Add(f);
				}
			return fieldCache[type] = list;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Jagged arrays and lists of lists count as serializable here and are copied deeply,
			// although Unity's serializer does not handle such nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == stubs) return !typeof(Delegate).IsAssignableFrom(t);
			return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Delegate d: return Remap(d, map);
				case Array a:
					Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map, depth), i);
					return arr;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(Copy(e, map, depth));
				return list;
			}
			if (depth > 10 || !Serializable(t) || t.IsValueType && t.Assembly == stubs) return v;
			object copy = t.IsValueType ? CloneBox(v) : New(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		static object CloneBox(object v) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);

		static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
		{
			Delegate r = null;
			foreach (Delegate part in d.GetInvocationList())
				r = Delegate.Combine(r, part.Target is Object o && map.TryGetValue(o, out Object nt) ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
			return r;
		}
	}
}
