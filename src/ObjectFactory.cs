using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene singleton: prefabs by key (the prefab name, any case) and one pool for everything it
/// hands out. An unknown key gives null.
/// </summary>
public class ObjectFactory : MonoBehaviour
{
	private static ObjectFactory sharedInstance;

	public List<ListOfPrefabs> prefabLists = new List<ListOfPrefabs> ();
	public GameObject defaultNullEnemy;
	public GameObject defaultExplosionTemplate;
	public GameObject defaultShadowQuad;
	public GameObject charmingCritter;
	public GameObject targetRetical;

	private MonoBehaviourObjectPool objectPool = new MonoBehaviourObjectPool ();
	private Dictionary<string, GameObject> prefabMap = new Dictionary<string, GameObject> ();
	private int mappedCount = -1;
	private HashSet<string> validationList = new HashSet<string> ();

	public static ObjectFactory instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<ObjectFactory> ();
				if (sharedInstance == null) {
					MDebug.LogError ("Could not locate an ObjectFactory object. You have to have exactly one ObjectFactory in the scene.");
					return null;
				}
			}
			return sharedInstance;
		}
	}

	/// <summary>
	/// The map is rebuilt whenever the lists have grown, so prefabs added after start are found.
	/// </summary>
	private GameObject prefabForKey (string key)
	{
		if (key == null) {
			return null;
		}
		int count = 0;
		for (int i = 0; i < prefabLists.Count; i++) {
			count += prefabLists [i].prefabs.Count;
		}
		if (count != mappedCount) {
			mappedCount = count;
			prefabMap.Clear ();
			for (int i = 0; i < prefabLists.Count; i++) {
				for (int j = 0; j < prefabLists [i].prefabs.Count; j++) {
					GameObject prefab = prefabLists [i].prefabs [j];
					prefabMap [prefab.name.ToLower ()] = prefab;
				}
			}
		}
		GameObject result;
		prefabMap.TryGetValue (key.ToLower (), out result);
		return result;
	}

	public GameObject pooledObject (string key)
	{
		GameObject prefab = prefabForKey (key);
		if (prefab == null) {
			MDebug.Log ("[ObjectFactory] No prefab for key: " + key);
			return null;
		}
		return objectPool.nextObjectThatMatches (prefab);
	}

	public GameObject pooledObject (GameObject template)
	{
		return objectPool.nextObjectThatMatches (template);
	}

	public GameObject pooledObjectWithDefault (string key, GameObject defaultObject)
	{
		GameObject prefab = prefabForKey (key);
		if (prefab == null) {
			MDebug.Log ("[ObjectFactory] No prefab for key: " + key + ", using " + defaultObject.name);
			prefab = defaultObject;
		}
		return objectPool.nextObjectThatMatches (prefab);
	}

	/// <summary>
	/// Objects that did not come from the pool are only deactivated.
	/// </summary>
	public void returnPooledObject (GameObject theObject)
	{
		if (theObject == null) {
			return;
		}
		if (objectPool.isInUse (theObject)) {
			objectPool.returnObject (theObject);
		} else {
			theObject.SetActive (false);
		}
	}

	public void returnPooledObjects (List<GameObject> theObjects)
	{
		for (int i = 0; i < theObjects.Count; i++) {
			returnPooledObject (theObjects [i]);
		}
	}

	/// <summary>
	/// Not pooled: the caller owns the object and destroys it. It is named after its key.
	/// </summary>
	public GameObject createObject (string key, Vector3 position, Quaternion rotation, Transform parent)
	{
		GameObject prefab = prefabForKey (key);
		if (prefab == null) {
			MDebug.LogError ("[ObjectFactory] No prefab for key: " + key);
			return null;
		}
		GameObject result = Instantiate (prefab, position, rotation, parent);
		result.name = key;
		result.SetActive (true);
		return result;
	}

	public void cacheValidationList ()
	{
		validationList.Clear ();
		for (int i = 0; i < prefabLists.Count; i++) {
			for (int j = 0; j < prefabLists [i].prefabs.Count; j++) {
				validationList.Add (prefabLists [i].prefabs [j].name.ToLower ());
			}
		}
	}

	public bool prefabNameIsValid (string theName)
	{
		return validationList.Contains (theName.ToLower ());
	}
}
