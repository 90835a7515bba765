/*
 * Keeps one shared instance, created on first use, that maps each notification name to its
 * observers; each observer holds either a plain callback or one that takes the note.
 * postNotification walks a copy of the list, so callbacks may add or remove observers while it
 * runs. The removed flag lets a removal made during delivery skip that observer later in the same
 * copy. Observers whose owner has been destroyed are dropped when a notification reaches them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Named notifications delivered synchronously to every observer, in order of registration.
/// Observers of a destroyed owner are dropped; removal during delivery is honoured at once.
/// </summary>
public class NotificationServer
{
	class Observer
	{
		public GameObject owner;
		public Action callback;
		public Action<object> noteCallback;
		public bool removed;
	}

	private static NotificationServer sharedInstance;
	public static NotificationServer instance {
		get {
			if (sharedInstance == null) sharedInstance = new NotificationServer();
			return sharedInstance;
		}
	}

	private Dictionary<string, List<Observer>> observers = new Dictionary<string, List<Observer>>();

	public void addObserver(GameObject owner, string name, Action callback)
	{
		add(name, new Observer { owner = owner, callback = callback });
	}

	public void addObserver(GameObject owner, string name, Action<object> callback)
	{
		add(name, new Observer { owner = owner, noteCallback = callback });
	}

	private void add(string name, Observer observer)
	{
		List<Observer> list;
		if (!observers.TryGetValue(name, out list)) {
			list = new List<Observer>();
			observers[name] = list;
		}
		list.Add(observer);
	}

	/// <summary>
	/// Removes every callback the owner registered for the name.
	/// </summary>
	public void removeObserver(GameObject owner, string name)
	{
		List<Observer> list;
		if (!observers.TryGetValue(name, out list)) return;
		list.RemoveAll(o => {
			// Owners are matched by reference, so only the very object passed at registration
			// matches.
			if (!ReferenceEquals(o.owner, owner)) return false;
			o.removed = true;
			return true;
		});
	}

	public void postNotification(string name)
	{
		postNotification(name, null);
	}

	public void postNotification(string name, object note)
	{
		MDebug.LogSeaFoam("[NOTIFICATION] " + name);
		List<Observer> list;
		if (!observers.TryGetValue(name, out list) || list.Count == 0) return;
		// Observers added during this delivery are not in the copy and first hear the next post.
		Observer[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; i++) {
			Observer o = snapshot[i];
			if (o.removed) continue;
			// Unity's overloaded == makes a destroyed owner compare equal to null.
			if (o.owner == null) {
				o.removed = true;
				list.Remove(o);
				continue;
			}
			if (o.callback != null) o.callback();
			else if (o.noteCallback != null) o.noteCallback(note);
		}
	}
}
