using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named list of prefabs, as an asset.
/// </summary>
public class ListOfPrefabs : ScriptableObject
{
	public List<GameObject> prefabs = new List<GameObject> ();
}
