using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Instances of each template, free or in use. Objects come out active and go back inactive.
/// </summary>
public class MonoBehaviourObjectPool
{
	private Dictionary<GameObject, List<GameObject>> freeObjects = new Dictionary<GameObject, List<GameObject>> ();
	private Dictionary<GameObject, GameObject> objectsInUse = new Dictionary<GameObject, GameObject> ();

	public GameObject nextObjectThatMatches (GameObject template)
	{
		List<GameObject> free;
		GameObject theObject = null;
		if (freeObjects.TryGetValue (template, out free)) {
			// Free objects destroyed along with a former parent are skipped.
			while (theObject == null && free.Count > 0) {
				theObject = free [free.Count - 1];
				free.RemoveAt (free.Count - 1);
			}
		}
		if (theObject == null) {
			theObject = Object.Instantiate (template);
			theObject.name = template.name;
		}
		objectsInUse [theObject] = template;
		MonoBehaviourThatPools[] poolers = theObject.GetComponents<MonoBehaviourThatPools> ();
		for (int i = 0; i < poolers.Length; i++) {
			poolers [i].ownerPool = this;
		}
		theObject.SetActive (true);
		for (int i = 0; i < poolers.Length; i++) {
			poolers [i].OnExitPool (this);
		}
		return theObject;
	}

	public bool isInUse (GameObject theObject)
	{
		return objectsInUse.ContainsKey (theObject);
	}

	/// <summary>
	/// Objects this pool did not hand out, or already got back, are left alone.
	/// </summary>
	public void returnObject (GameObject theObject)
	{
		GameObject template;
		if (!objectsInUse.TryGetValue (theObject, out template)) {
			return;
		}
		objectsInUse.Remove (theObject);
		if (theObject == null) {
			return;
		}
		MonoBehaviourThatPools[] poolers = theObject.GetComponents<MonoBehaviourThatPools> ();
		for (int i = 0; i < poolers.Length; i++) {
			poolers [i].OnEnterPool (this);
		}
		if (poolers.Length > 0 && poolers [0].poolKey () == "killonpooling") {
			Object.Destroy (theObject);
			return;
		}
		theObject.SetActive (false);
		if (!freeObjects.ContainsKey (template)) {
			freeObjects [template] = new List<GameObject> ();
		}
		freeObjects [template].Add (theObject);
	}

	public void returnAllObjects ()
	{
		List<GameObject> inUse = new List<GameObject> (objectsInUse.Keys);
		for (int i = 0; i < inUse.Count; i++) {
			returnObject (inUse [i]);
		}
	}

	/// <summary>
	/// Takes back every object in use that has deactivated itself (culled bullets, spent effects).
	/// </summary>
	public void returnInactiveObjects ()
	{
		List<GameObject> inUse = new List<GameObject> (objectsInUse.Keys);
		for (int i = 0; i < inUse.Count; i++) {
			if (inUse [i] == null || !inUse [i].activeSelf) {
				returnObject (inUse [i]);
			}
		}
	}
}
