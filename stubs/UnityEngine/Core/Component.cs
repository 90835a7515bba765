// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (messages by reflection, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NoClone] internal GameObject gameObjectValue;

		internal override string GetName() => gameObjectValue != null ? gameObjectValue.name : base.GetName();
		internal override void SetName(string n) { if (gameObjectValue != null) gameObjectValue.name = n; else base.SetName(n); }

		public GameObject gameObject => gameObjectValue;
		public Transform transform => gameObjectValue?.transform;
		public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
		/// <summary>
		/// A tag that is not defined simply compares false here; Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string t) => gameObjectValue.tag == t;

		public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
		public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
		public Component GetComponent(string type) => gameObjectValue.GetComponent(type);
		public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObjectValue.GetComponentInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
		public Component GetComponentInParent(Type type) => gameObjectValue.GetComponentInParent(type);
		public T[] GetComponentsInParent<T>() => gameObjectValue.GetComponentsInParent<T>();

		public void SendMessage(string methodName) => gameObjectValue.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObjectValue.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => gameObjectValue.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object parameter) => gameObjectValue.BroadcastMessage(methodName, parameter);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObjectValue.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => gameObjectValue.BroadcastMessage(methodName, parameter, options);
		public void SendMessageUpwards(string methodName) => gameObjectValue.SendMessageUpwards(methodName);
		public void SendMessageUpwards(string methodName, object value) => gameObjectValue.SendMessageUpwards(methodName, value);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => gameObjectValue.SendMessageUpwards(methodName, options);
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => gameObjectValue.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		[NoClone] internal bool awoken, live, started;
		[NoClone] internal Action[] frameCalls;

		public bool enabled
		{
			get => enabledValue;
			set { if (enabledValue == value) return; enabledValue = value; EngineLoop.RefreshOne(this); }
		}
		public bool isActiveAndEnabled => enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; }

		/// <summary>
		/// A null routine gives a Coroutine that is already done, whereas Unity throws a
		/// NullReferenceException.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = Messages.Call(this, methodName, value, true) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Coroutine.Start(this, e, methodName);
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.root == routine);
		public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c.methodName == methodName);
		public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);

		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
	}
}
