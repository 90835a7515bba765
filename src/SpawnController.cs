/*
 * Collects the spawn points under spawnParent, indexes them by lowercased name, and rebuilds their
 * spline paths when the camera position changes. bootstrap fills allSpawns and spawnMap and
 * subscribes to that notification. generateSplines measures the play area between reference
 * transforms, scales it against a reference size and regenerates each path, spread over several
 * frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Ellavex;

public class SpawnController : MonoBehaviour {

	public bool adjustWidthAutomatically = false;
	public Transform leftRef = null;
	public Transform rightRef = null;
	public Transform bottomLeftRef = null;
	
	public Transform spawnParent = null;
	
	public float referenceWidth = 10.0f;
	public float referenceHeight = 19.2f;
	
	public float actualWidth = 10.0f;
	public float widthFactor = 1.0f;
	
	public float actualHeight = 10.0f;
	public float heightFactor = 1.0f;
	
	List<GameObject> allSpawns = new List<GameObject>();
	public Dictionary<string, EnemySpawnPoint> spawnMap = new Dictionary<string, EnemySpawnPoint>();
	
	
	void bootstrap () {
	
		if(leftRef == null)
		{
			leftRef = GameObject.Find("GameCameras/leftRef").transform;
		}

		if(rightRef == null)
		{
			rightRef = GameObject.Find("GameCameras/rightRef").transform;
		}
		
		if(bottomLeftRef == null)
		{
			bottomLeftRef = GameObject.Find("GameCameras/leftLowerRef").transform;
		}
		
		for(int i = 0; i < spawnParent.childCount; i++)
		{
			Transform childTransform = spawnParent.GetChild(i); 
			// Names are lowercased so spawnMap keys and spawnPointWithName match without regard to
			// case. Children whose lowercased names match overwrite each other in spawnMap while
			// allSpawns keeps them all, and a child without EnemySpawnPoint is stored as null.
			childTransform.gameObject.name = childTransform.gameObject.name.ToLower();
			
			childTransform.gameObject.SetActive(true);
			allSpawns.Add(childTransform.gameObject);
			spawnMap[childTransform.gameObject.name] = childTransform.gameObject.GetComponent(typeof(EnemySpawnPoint)) as EnemySpawnPoint;
		}
		
		NotificationServer.instance.addObserver(this.gameObject, "CameraPositionWasChanged", startGenerateSplines);
	}
	
	void startGenerateSplines()
	{
		// Cancels any generation still running, so each camera change starts over from the first
		// spawn.
		StopAllCoroutines();
		
		StartCoroutine(generateSplines());
	}
	
	private IEnumerator generateSplines()
	{
		yield return null;
		actualWidth = Ellavex.MathfExtensions.Dist(leftRef.position.x, rightRef.position.x);
		// Height is measured along z between the left and lower-left references, width along x.
		actualHeight = Ellavex.MathfExtensions.Dist(leftRef.position.z, bottomLeftRef.position.z);
	
		widthFactor = actualWidth / referenceWidth;
		heightFactor = actualHeight / referenceHeight;
	
		// Factors are clamped to at least 1, so paths only stretch. Example: a width of 12 against
		// 10 gives 1.2, while 8 gives 0.8, which becomes 1.
		if(widthFactor < 1.0f)
		{
			widthFactor = 1.0f;
		}
		
		if(heightFactor < 1.0f)
		{
			heightFactor = 1.0f;
		}
	
		
		// Yields after every fifth spawn, with or without a path, so 12 spawns finish over three
		// frames after the first wait.
		int rateLimit = 5;
	
		for(int i = 0; i < allSpawns.Count; i++)
		{	
			SplinePath thePath = allSpawns[i].GetComponent<SplinePath>();
			if(thePath != null)
			{
				if(adjustWidthAutomatically)
				{
					thePath.generateSpline(widthFactor, heightFactor);
				}
				else
				{
					thePath.generateSpline(1.0f, 1.0f);
				}
			}
			
			rateLimit--;
			if(rateLimit <= 0)
			{
				rateLimit = 5;
				yield return null; //long first frame
			}
		}
	}

	public bool spawnPointIsSpline(GameObject point)
	{
		SplineSpawnPoint splinePoint = point.GetComponent<SplineSpawnPoint>();
		
		if(splinePoint == null)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Scans the current children instead of spawnMap, comparing lowercased names.
	/// </summary>
	public GameObject spawnPointWithName(string pointName)
	{
		string adjustedPointName = pointName.ToLower();
		for(int i = 0; i < spawnParent.childCount; i++)
		{
			Transform childTransform = spawnParent.GetChild(i); 
			if(childTransform.gameObject.name.ToLower() == adjustedPointName)
			{
				return childTransform.gameObject;
			}
		}

		return null;
	}
}
