/*
 * A scene singleton that assigns movers to arena zones. Callers register a mover with a zone type
 * and a callback. Each frame after bootstrap, it clears every bucket, drops records whose mover is
 * null, gives unassigned records a random index from their type's list, and adds each record to
 * that zone's bucket, which calls back with the zone transform. Because of bucket order, the first
 * arrival keeps a zone while later ones are reset and reshuffled on the next frame, spreading
 * movers out.
 */
using Ellavex;
using UnityEngine;
using System.Collections.Generic;

public class ZoneController : MonoBehaviour {
	private static ZoneController sharedInstance;
	public static ZoneController instance {
		get {
			if (sharedInstance == null) {
				// Falls back to a scene search on first access. If none is found, it logs an error
				// and returns null, so callers must handle null.
				sharedInstance = GameObject.FindObjectOfType<ZoneController>();
				
				if (sharedInstance == null) {
					MDebug.LogError("Could not locate a ZoneController object. You have to have exactly one ZoneController in the scene.");
					return null;
				}
			}
			return sharedInstance;
		}
	}

	public Transform[] zones;
	public Transform[] fleeZones;

	public Transform topLeftScreen;
	public Transform topRightScreen;

	private List<LookingForZone> lookers = new List<LookingForZone>();

	private List<ZoneBucket> buckets = new List<ZoneBucket>();

	/// <summary>
	/// A scratch list reused by cleanOutLookers, so filtering does not allocate a new list each
	/// frame.
	/// </summary>
	private List<LookingForZone> lookingSwap = new List<LookingForZone>();

	/// <summary>
	/// Maps each zone type to the bucket indices it may use; every listed index must be less than
	/// zones.Length, since Update indexes buckets with it.
	/// </summary>
	private Dictionary<GameZoneType, List<int>> zoneMap = new Dictionary<GameZoneType, List<int>>();	
	private bool hasBooted;

	public void bootstrap() {
		fillZoneMap();

		NotificationServer.instance.addObserver(gameObject, "GameShouldClearNotification", gameShouldClearNotification);

		hasBooted = true;
	}
	
	void Update() {
		if (!hasBooted) {
			return;
		}

		// sort everyone into buckets
		emptyBuckets();

		cleanOutLookers();

		// those with -1 zone get new ones
		for (int i = 0; i < lookers.Count; i++) {
			// A negative index means unassigned, either a new record or one bumped from a crowded
			// bucket last frame.
			if (lookers[i].zoneIndex < 0) {
				lookers[i].zoneIndex = randomZoneIndex(lookers[i].zoneType);
			}

			// If two movers both hold index 4, the second is reset to -1 when added and draws a
			// new random zone next frame, which may again be 4.
			buckets[lookers[i].zoneIndex].addItem(lookers[i]);
		}
	
	}


	void emptyBuckets() {
		for (int i = 0; i < buckets.Count; i++) {
			buckets[i].empty();
		}
	}

	void cleanOutLookers() {
		lookingSwap.Clear();
	
		// Rebuilds the list without records whose mover is null, keeping the survivors in their
		// original order.
		for (int i = 0; i < lookers.Count; i++) {
			// don't copy ones with no mover; they been removed.
			if (lookers[i].theMover == null) {
				continue;
			}
		
			lookingSwap.Add(lookers[i]);
		}

		lookers.Clear();

		lookers.AddRange(lookingSwap);
	}


	void gameShouldClearNotification(object note) {
	}

	/// <summary>
	/// Removes only the first record found for the mover.
	/// </summary>
	public void remove(Movement mover) {
	
		for (int i = 0; i < lookers.Count; i++) {
			if (lookers[i].theMover == mover) {
				lookers.RemoveAt(i);
				return;
			}
		}
	}


	/// <summary>
	/// Re-registering a mover rewrites its type, callback and index in place instead of adding a
	/// second record.
	/// </summary>
	public void lookingForZone(Movement mover, GameZoneType zone, System.Action<Transform> theAction) {
		for (int i = 0; i < lookers.Count; i++) {
			if (lookers[i].theMover == mover) {
				// hey, we can just update it.
				lookers[i].zoneType = zone;
				lookers[i].setTargetAction = theAction;
				lookers[i].zoneIndex = randomZoneIndex(zone);
				return;
			}
		}

		lookers.Add(new LookingForZone(mover, zone, theAction, randomZoneIndex(zone)));
	}


	public Transform fleeTarget() {
		// The integer Random.Range excludes its upper bound, so every flee zone can be picked; an
		// empty array makes the index out of range.
		return fleeZones[Random.Range(0, fleeZones.Length)];
	}



	/// <summary>
	/// Builds one bucket per zone transform in zones order, so bucket i targets zones[i]. Repeated
	/// calls append further buckets.
	/// </summary>
	public void fillZoneMap() {
		for (int i = 0; i < zones.Length; i++) {
			ZoneBucket theBucket = new ZoneBucket();
			theBucket.zoneTarget = zones[i];
			buckets.Add(theBucket);
		}

		// Indices 0 to 8 form a 3x3 grid with rows back, mid and front and columns left to right;
		// 9 to 13 are back-wall zones, and 14 and 15 appear only in the boss list.
		setZoneIndexes(GameZoneType.any, 0,1,2,3,4,5,6,7,8, 9,10,11,12,13);
		
		setZoneIndexes(GameZoneType.back, 0,1,2);
		setZoneIndexes(GameZoneType.midHorizontal, 3,4,5);
		setZoneIndexes(GameZoneType.midVertical, 1,4,7);
		setZoneIndexes(GameZoneType.front, 6,7,8);
		setZoneIndexes(GameZoneType.left, 0,3,6);
		setZoneIndexes(GameZoneType.right, 2,5,8);
		setZoneIndexes(GameZoneType.diagLeftToRight, 0,4,8);
		setZoneIndexes(GameZoneType.diagRightToLeft, 2,4,6);
		setZoneIndexes(GameZoneType.plus, 1,4,7,3,5);
		setZoneIndexes(GameZoneType.corners, 0,2,8,6);
		setZoneIndexes(GameZoneType.backSix, 0,1,2, 3,4, 5);
		setZoneIndexes(GameZoneType.frontSix, 6,7,8, 3,4,5);
		setZoneIndexes(GameZoneType.rightSix, 1,2,4,5, 7,8);
		setZoneIndexes(GameZoneType.leftSix, 0,1,3,4, 6,7);


		setZoneIndexes(GameZoneType.backCenter, 1);
		setZoneIndexes(GameZoneType.midCenter, 4);
		setZoneIndexes(GameZoneType.frontCenter, 7);
		
		setZoneIndexes(GameZoneType.backOuter, 0, 2);
		setZoneIndexes(GameZoneType.midOuter, 3, 5);
		setZoneIndexes(GameZoneType.frontOuter, 6, 8);

		setZoneIndexes(GameZoneType.backWall, 9, 10, 11, 12, 13);
		setZoneIndexes(GameZoneType.surrounded, 6, 8, 3, 5, 0, 1, 2); // front, left, right, back

		setZoneIndexes(GameZoneType.bossCenterZone, 4, 14, 15);
	}

	void setZoneIndexes(GameZoneType type, params int[] indexes) {
		// Assigning by key means a later call for the same type replaces its earlier list.
		zoneMap[type] = new List<int>(indexes);	
	}
	

	/// <summary>
	/// Types with no list fall back to index 4, the mid-centre cell of the grid.
	/// </summary>
	public int randomZoneIndex(GameZoneType zoneType) {
		if (zoneMap.ContainsKey(zoneType)) {
			return zoneMap[zoneType].randomElement();
		}

		// default!
		return 4;
	}





	
}
