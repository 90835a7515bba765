using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What Unity's serializer and a scene's blank art give a component: serialized strings, lists, arrays and
// [Serializable] classes are never null, and references to art (child transforms, cameras, particles, texts...)
// point at child objects of the component.
public static class Inspector
{
	static readonly BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static bool serialized(FieldInfo f)
	{
		return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true) && !f.IsInitOnly;
	}

	static IEnumerable<FieldInfo> fields(Type t)
	{
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(all | BindingFlags.DeclaredOnly))
				if (serialized(f)) yield return f;
	}

	static bool plainSerializable(Type t)
	{
		return t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
			&& t.GetConstructor(all, null, Type.EmptyTypes, null) != null && !typeof(Delegate).IsAssignableFrom(t);
	}

	// Serialization defaults on one object (a component, a ScriptableObject or a [Serializable] class).
	public static void Defaults(object o, int depth = 0)
	{
		if (o == null || depth > 6) return;
		foreach (FieldInfo f in fields(o.GetType()))
		{
			Type t = f.FieldType;
			object v = f.GetValue(o);
			if (t == typeof(string)) { if (v == null) f.SetValue(o, ""); }
			else if (t.IsArray && t.GetArrayRank() == 1) { if (v == null) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0)); }
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (v == null) f.SetValue(o, Activator.CreateInstance(t));
				else if (plainSerializable(t.GetGenericArguments()[0])) foreach (object e in (IList)v) Defaults(e, depth + 1);
			}
			else if (plainSerializable(t))
			{
				if (v == null) { v = Activator.CreateInstance(t, true); f.SetValue(o, v); }
				Defaults(v, depth + 1);
			}
			else if (t == typeof(AnimationCurve) && v == null) f.SetValue(o, new AnimationCurve());
		}
	}

	// Defaults on every component under the given roots (inactive ones too).
	public static void DefaultsUnder(IEnumerable<GameObject> roots)
	{
		foreach (GameObject root in roots)
			if (root != null)
				foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
					Defaults(m);
	}

	static readonly Type[] leafTypes = {
		typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Camera), typeof(ParticleSystem), typeof(Text), typeof(Image),
		typeof(RawImage), typeof(Button), typeof(CanvasGroup), typeof(MeshRenderer), typeof(Renderer), typeof(AudioSource), typeof(Animation),
		typeof(SpriteRenderer), typeof(BoxCollider), typeof(SphereCollider),
		typeof(ModelSwapAnimation), typeof(BackgroundTileAnimator), typeof(BBPulsate), typeof(MeshFilter),
	};

	// Blank art: each null reference of an art type gets a child object named after the field (prefabs and the
	// names in skip stay unset). A Camera gets no render target; a Text starts empty.
	public static T Leaves<T>(T c, params string[] skip) where T : Component
	{
		leaves(c, c.transform, skip, 0);
		return c;
	}

	static Transform hidden(Transform owner)
	{
		Transform holder = owner.Find("hiddenButtons");
		if (holder == null)
		{
			holder = Scenes.Obj("hiddenButtons", owner).transform;
			holder.gameObject.SetActive(false);
		}
		return holder;
	}

	static void leaves(object o, Transform parent, string[] skip, int depth)
	{
		if (depth > 3) return;
		foreach (FieldInfo f in fields(o.GetType()))
		{
			string n = f.Name;
			if (Array.IndexOf(skip, n) >= 0 || n.ToLower().Contains("prefab") || n.ToLower().Contains("template")) continue;
			Type t = f.FieldType;
			if (plainSerializable(t))
			{
				object v = f.GetValue(o);
				if (v == null) { v = Activator.CreateInstance(t, true); f.SetValue(o, v); }
				leaves(v, parent, skip, depth + 1);
				continue;
			}
			if (Array.IndexOf(leafTypes, t) < 0 || f.GetValue(o) as UnityEngine.Object != null) continue;
			// Buttons sit in panels that are hidden until the code moves them in.
			if (t == typeof(Button)) parent = hidden(parent);
			GameObject child = Scenes.Obj(n, parent);
			if (t == typeof(GameObject)) f.SetValue(o, child);
			else if (t == typeof(Transform)) f.SetValue(o, child.transform);
			else if (t == typeof(RectTransform)) f.SetValue(o, child.AddComponent<RectTransform>());
			else
			{
				if (typeof(Graphic).IsAssignableFrom(t) || t == typeof(Button)) child.AddComponent<RectTransform>();
				if (t == typeof(BackgroundTileAnimator)) child.AddComponent<MeshRenderer>();
				Component leaf = child.AddComponent(t);
				f.SetValue(o, leaf);
				if (t == typeof(BackgroundTileAnimator)) leaves(leaf, child.transform, skip, depth + 1);
			}
		}
	}
}
