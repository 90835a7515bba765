/*
 * Drives an endless terrain treadmill built from rows of three pooled tiles: left, center and
 * right. bootstrap lays out the existing children, sets the treadmill moving and starts
 * processTerrain. Every quarter second, processTerrain returns rows that passed the cull point to
 * the pool and then may add one row at the spawn side, keyed from a shuffle bag.
 * replaceTerrainFromTable swaps the sounds and the key bag and then replaces every block, one per
 * frame, while processTerrain waits. A table claimed by a SpecialTerrainCrossy or
 * SpecialTerrainCny component is handed to that component instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ellavex;
using UnityEngine;


public class TerrainMachine : MonoBehaviour
{
	public GameObject terrainRoot;
	public Transform workspaceRoot;
	public GameObject terrainTemplate;
	/// <summary>
	/// Live tile list. processTerrain culls it in groups of three starting at index 0, so its count
	/// must stay a multiple of three, in left, center, right order.
	/// </summary>
	public List<GameObject> terrainBlocks;
	public AnimationCurve treadmillSpeedOverTime;
	public float treadmillReverseSpeed;
	public GameObject lastObjectAdded;
	public string prefabPath = string.Empty;
	public float gridSize = 5f;
	public Transform upperTilePosition;
	public Transform lowerTilePosition;
	/// <summary>
	/// Cull and spawn reference points; setMovementDirection swaps which of the upper and lower
	/// tile positions plays each role.
	/// </summary>
	private Transform cullPosition;
	private Transform spawnPosition;
	public bool disableTerrain;
	public string oceanTerrainTable;
	public bool terrainHasShadows;
	public ShuffleBag<string> terrainKeys = new ShuffleBag<string>();
	private bool forward = true;
	public Color gizmoColor = Color.gray;
	public int firstTimeTerrainCount = 4;
	public string currentTerrainTag = string.Empty;
	public string currentTable = string.Empty;
	/// <summary>
	/// Reused on each cull pass so that terrainBlocks is not modified while it is being scanned.
	/// </summary>
	private List<GameObject> cullList = new List<GameObject>();
	public float zSpacing = 20f;
	private static TerrainMachine sharedInstance;
	private float lastGridChange;
	private AudioSourceController loopController;
	private string compoundSound;
	private bool replacingTerriain;
	public Vector3 leftOffset;
	public Vector3 rightOffset;
	public Vector3 oilers;
	public static TerrainMachine instance
	{
		get
		{
			// Looked up once with FindObjectOfType and then cached. When no TerrainMachine is in
			// the scene, it logs an error, returns null and searches again on the next access.
			if (TerrainMachine.sharedInstance == null)
			{
				TerrainMachine.sharedInstance = (UnityEngine.Object.FindObjectOfType(typeof(TerrainMachine)) as TerrainMachine);
				if (TerrainMachine.sharedInstance == null)
				{
					MDebug.LogError("Could not locate a TerrainMachine. Add one to the the scene.", null);
				}
			}
			return TerrainMachine.sharedInstance;
		}
	}

	public void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			return;
		}
		if (this.workspaceRoot == null)
		{
			return;
		}
		// Editor only: lays the blocks out again when gridSize has changed by more than 0.0001
		// since the last draw. Both calls clear terrainBlocks first, so the list ends up holding
		// this object's own children.
		if (Mathf.Abs(this.lastGridChange - this.gridSize) > 0.0001f)
		{
			this.placeAllBlocks(this.workspaceRoot);
			this.placeAllBlocks(base.transform);
		}
		this.lastGridChange = this.gridSize;
	}

	public void bootstrap()
	{
		this.terrainBlocks.Clear();
		for (int i = 0; i < base.transform.childCount; i++)
		{
			this.terrainBlocks.Add(base.transform.GetChild(i).gameObject);
		}
		// Speed is set to zero before setMovementDirection, so the slew starts from rest.
		this.haltTerrain();
		this.placeAllBlocks(base.transform);
		this.setMovementDirection(true);
		base.StartCoroutine(this.processTerrain());
		this.terrainHasShadows = false;
		NotificationServer.instance.addObserver(this.gameObject, "GameOverNotification", new Action<object>(this.gameOverNotification));
		NotificationServer.instance.addObserver(this.gameObject, "TerrainLightsNeedUpdateNotification", new Action<object>(this.terrainLightsNeedUpdate));
	}

	public void terrainLightsNeedUpdate(object note)
	{
		// An empty currentTable means no table has been applied yet, so nothing is reposted.
		if (this.currentTable.Length > 0)
		{
			NotificationServer.instance.postNotification("TerrainDidChangeNotification", this.currentTable);
		}
	}

	public string lightTableForReset()
	{
		return this.currentTable;
	}

	public void startLoopSounds(string tableID)
	{
		// A table with a compound sound event uses that event; any other table gets a looping
		// source, kept for stopLoopSounds.
		if (SoundController.playCompoundEvent(tableID))
		{
			this.compoundSound = tableID;
		}
		else
		{
			this.loopController = SoundController.instance.playTerrainLoopEvent(tableID);
		}
	}

	public void stopLoopSounds()
	{
		if (!string.IsNullOrEmpty(this.compoundSound))
		{
			SoundController.stopCompoundEvent(this.compoundSound);
		}
		if (this.loopController != null)
		{
			this.loopController.stopSource();
		}
		this.loopController = null;
	}

	public void replaceTerrainFromTable(string tableKey)
	{
		// Applying the current table again does nothing, so the sounds and tiles are not
		// restarted.
		if (this.currentTable == tableKey)
		{
			return;
		}
		if (Application.isPlaying)
		{
			this.stopLoopSounds();
			this.startLoopSounds(tableKey);
		}
		this.terrainHasShadows = false;
		if (tableKey == this.oceanTerrainTable)
		{
			this.setUpOcean(tableKey);
		}
		this.currentTable = tableKey;
		// The tag lookup key is the table key plus "_tag"; a missing entry becomes an empty tag.
		string terrainTag = EnvironmentController.stringForKey(this.currentTable + "_tag");
		if (terrainTag == null)
		{
			this.currentTerrainTag = string.Empty;
		}
		else
		{
			this.currentTerrainTag = terrainTag;
		}
		MDebug.LogYellow("[TERRAIN] The current terrain has the tag : " + this.currentTerrainTag, null);
		SpecialTerrainCrossy crossyTerrain = base.GetComponent<SpecialTerrainCrossy>();
		// A special terrain component that claims the table builds the tiles itself, and the
		// regular key bag is left unchanged.
		if (crossyTerrain != null && crossyTerrain.shouldHandleTable(tableKey))
		{
			this.currentTable = tableKey;
			crossyTerrain.replaceTerrainFromTable(tableKey, this);
			return;
		}
		SpecialTerrainCny cnyTerrain = base.GetComponent<SpecialTerrainCny>();
		if (cnyTerrain != null && cnyTerrain.shouldHandleTable(tableKey))
		{
			this.currentTable = tableKey;
			cnyTerrain.replaceTerrainFromTable(tableKey, this);
			return;
		}
		this.currentTable = tableKey;
		List<string> tileKeys = LootDropTableController.instance.allLootInTable(tableKey);
		// With no tiles for the table, currentTable and the sounds are already switched but the
		// existing tiles stay in place.
		if (tileKeys == null)
		{
			MDebug.Log("No tiles found: " + tableKey, null);
			return;
		}
		this.terrainKeys.Clear();
		this.terrainKeys.AddRange(tileKeys);
		base.StartCoroutine(this.spaceOutReplaceTerrainBlock());
	}

	private IEnumerator spaceOutReplaceTerrainBlock()
	{
		this.replacingTerriain = true;
		// count resets to 1 after each block, so this yields once per block. For example, 12
		// blocks take 12 frames before TerrainDidChangeNotification is posted.
		int count = 1;
		for (int i = 0; i < this.terrainBlocks.Count; i++)
		{
			this.replaceTerrainBlock(i);
			count--;
			if (count <= 0)
			{
				count = 1;
				yield return null;
			}
		}
		this.replacingTerriain = false;
		NotificationServer.instance.postNotification("TerrainDidChangeNotification", this.currentTable);
		yield break;
	}

	public void setUpOcean(string tableKey)
	{
		this.terrainHasShadows = true;
		SpecialTerrainOcean oceanTerrain = base.transform.GetComponent<SpecialTerrainOcean>();
		oceanTerrain.waterOverlay.SetActive(true);
	}

	public void replaceTerrainBlock(int index)
	{
		// The new tile copies the old tile's local position and rotation, so the row layout and
		// the triple order in terrainBlocks are kept.
		GameObject newTile = ObjectFactory.instance.pooledObject(this.terrainKeys.Next());
		newTile.transform.parent = this.terrainRoot.transform;
		newTile.transform.localPosition = this.terrainBlocks[index].transform.localPosition;
		newTile.transform.localEulerAngles = this.terrainBlocks[index].transform.localEulerAngles;
		// Secondary features on the outgoing tile are switched off before it goes back to the
		// pool, and switched on for the incoming tile, only in play mode.
		if (Application.isPlaying && this.terrainBlocks[index] != null)
		{
			this.terrainBlocks[index].BroadcastMessage("deactitvateSecondaryTerrainFeatures", SendMessageOptions.DontRequireReceiver);
		}
		ObjectFactory.instance.returnPooledObject(this.terrainBlocks[index]);
		this.terrainBlocks[index] = newTile;
		if (Application.isPlaying)
		{
			newTile.BroadcastMessage("actitvateSecondaryTerrainFeatures", SendMessageOptions.DontRequireReceiver);
		}
		if (this.disableTerrain)
		{
			this.terrainBlocks[index].SetActive(false);
		}
	}

	public void setMovementDirection(bool direction)
	{
		if (!Application.isPlaying)
		{
			return;
		}
		this.forward = direction;
		if (this.forward)
		{
			// Moving forward, tiles spawn at the upper point and are culled past the lower one.
			// The forward speed is the negated start value of treadmillSpeedOverTime, reached over
			// 0.3 seconds.
			this.cullPosition = this.lowerTilePosition;
			this.spawnPosition = this.upperTilePosition;
			this.slewToSpeed(this.treadmillSpeedOverTime.Evaluate(0f) * -1f, 0.3f);
		}
		else
		{
			this.cullPosition = this.upperTilePosition;
			this.spawnPosition = this.lowerTilePosition;
			this.slewToSpeed(this.treadmillReverseSpeed, 0.3f);
		}
		NotificationServer.instance.postNotification("TerrainSpeedChangeNotification", direction);
	}

	private void slewToSpeed(float speed, float slewTime)
	{
		MovementTreadmill treadmill = base.GetComponent<MovementTreadmill>();
		// The start speed is captured once, so every lerp step interpolates from the same origin.
		// The completion delegate then assigns the exact target.
		float startSpeed = treadmill.speed;
		AnimationHelper.lerpMe(this, slewTime, delegate(float lerpValue)
		{
			treadmill.speed = Mathf.Lerp(startSpeed, speed, lerpValue);
		}, delegate
		{
			treadmill.speed = speed;
		});
	}

	private void gameOverNotification(object note)
	{
		MovementTreadmill treadmill = base.GetComponent<MovementTreadmill>();
		// Example: a speed of -8 drops to -2 at game over, and the direction is kept.
		treadmill.speed *= 0.25f;
	}

	public void haltTerrain()
	{
		MovementTreadmill treadmill = base.GetComponent<MovementTreadmill>();
		treadmill.speed = 0f;
	}

	private IEnumerator processTerrain()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.25f);
			// After the wait, so a replacement that started during it finishes before any cull.
			while (this.replacingTerriain)
			{
				yield return null;
			}
			this.cullList.Clear();
			// Checks each row by its center tile at index i. Moving forward, a row is culled once
			// that center's world z is more than gridSize behind the cull point; for example, cull
			// z 0 and gridSize 5 culls centers below -5. Reverse mirrors this ahead of the cull
			// point.
			for (int i = 1; i < this.terrainBlocks.Count; i += 3)
			{
				Vector3 position = this.terrainBlocks[i].transform.position;
				if (this.forward)
				{
					if (position.z < this.cullPosition.position.z - this.gridSize)
					{
						this.cullList.Add(this.terrainBlocks[i - 1]);
						this.cullList.Add(this.terrainBlocks[i]);
						this.cullList.Add(this.terrainBlocks[i + 1]);
					}
				}
				else if (position.z > this.cullPosition.position.z + this.gridSize)
				{
					this.cullList.Add(this.terrainBlocks[i - 1]);
					this.cullList.Add(this.terrainBlocks[i]);
					this.cullList.Add(this.terrainBlocks[i + 1]);
				}
			}
			// Removal happens after the scan, so the indices used in the loop above stay valid.
			for (int j = 0; j < this.cullList.Count; j++)
			{
				this.terrainBlocks.Remove(this.cullList[j]);
				ObjectFactory.instance.returnPooledObject(this.cullList[j]);
			}
			// Adds at most one row per pass, so a large gap refills over several quarter-second
			// passes.
			this.autoAddTerrain();
		}
	}

	public Transform mostForwardTransform()
	{
		// Returns the block with the largest world z, keeping the earlier block on ties, or null
		// when the list is empty.
		int count = this.terrainBlocks.Count;
		if (count < 1)
		{
			return null;
		}
		Transform mostForward = this.terrainBlocks[0].transform;
		for (int i = 1; i < count; i++)
		{
			if (mostForward.position.z < this.terrainBlocks[i].transform.position.z)
			{
				mostForward = this.terrainBlocks[i].transform;
			}
		}
		return mostForward;
	}

	public Transform mostReverseTransform()
	{
		int count = this.terrainBlocks.Count;
		if (count < 1)
		{
			return null;
		}
		Transform mostReverse = this.terrainBlocks[0].transform;
		for (int i = 1; i < count; i++)
		{
			if (mostReverse.position.z > this.terrainBlocks[i].transform.position.z)
			{
				mostReverse = this.terrainBlocks[i].transform;
			}
		}
		return mostReverse;
	}

	public void autoAddTerrain()
	{
		if (this.terrainKeys.Count == 0)
		{
			return;
		}
		// Moving forward, a row is added while the leading tile is still behind the spawn point;
		// in reverse, the spawn point is shifted back by gridSize. An empty list always gets a
		// row.
		if (this.forward)
		{
			Transform mostForward = this.mostForwardTransform();
			if (mostForward == null)
			{
				this.addNewTerrain();
				return;
			}
			if (mostForward.position.z < this.spawnPosition.position.z)
			{
				this.addNewTerrain();
			}
		}
		else
		{
			Transform mostReverse = this.mostReverseTransform();
			if (mostReverse == null)
			{
				this.addNewTerrain();
				return;
			}
			if (mostReverse.position.z > this.spawnPosition.position.z - this.gridSize)
			{
				this.addNewTerrain();
			}
		}
	}

	public Vector3 addPosition()
	{
		Transform leadingBlock = null;
		if (this.forward)
		{
			leadingBlock = this.mostForwardTransform();
		}
		else
		{
			leadingBlock = this.mostReverseTransform();
		}
		if (leadingBlock == null)
		{
			return new Vector3(0f, 0f, -this.zSpacing);
		}
		// Example: a leading block at local z 40 with zSpacing 20 gives 60 moving forward or 20 in
		// reverse. The add methods zero x afterwards.
		Vector3 localPosition = leadingBlock.localPosition;
		if (this.forward)
		{
			localPosition.z += this.zSpacing;
		}
		else
		{
			localPosition.z -= this.zSpacing;
		}
		return localPosition;
	}

	public void addLeftTile(GameObject newTile, Vector3 tilePosition)
	{
		newTile.transform.parent = this.terrainRoot.transform;
		tilePosition.x = 0f;
		newTile.transform.localPosition = tilePosition + this.leftOffset;
		newTile.transform.localEulerAngles = this.oilers;
		this.terrainBlocks.Add(newTile);
	}

	public void addCenterTile(GameObject newTile, Vector3 tilePosition)
	{
		newTile.transform.parent = this.terrainRoot.transform;
		tilePosition.x = 0f;
		newTile.transform.localPosition = tilePosition;
		newTile.transform.localEulerAngles = this.oilers;
		this.terrainBlocks.Add(newTile);
	}

	public void addRightTile(GameObject newTile, Vector3 tilePosition)
	{
		newTile.transform.parent = this.terrainRoot.transform;
		tilePosition.x = 0f;
		newTile.transform.localPosition = tilePosition + this.rightOffset;
		newTile.transform.localEulerAngles = this.oilers;
		this.terrainBlocks.Add(newTile);
	}

	public void addNewTerrain()
	{
		// A special terrain component that claims the current table adds rows its own way.
		SpecialTerrainCrossy crossyTerrain = base.GetComponent<SpecialTerrainCrossy>();
		if (crossyTerrain != null && crossyTerrain.shouldHandleTable(this.currentTable))
		{
			crossyTerrain.addNewTerrain(this);
			return;
		}
		SpecialTerrainCny cnyTerrain = base.GetComponent<SpecialTerrainCny>();
		if (cnyTerrain != null && cnyTerrain.shouldHandleTable(this.currentTable))
		{
			cnyTerrain.addNewTerrain(this);
			return;
		}
		if (this.terrainKeys.Count == 0)
		{
			return;
		}
		// Left, center and right are appended in that order, keeping the triple layout that
		// processTerrain culls by. Each lane draws its own key, so the three lanes can differ.
		Vector3 tilePosition = this.addPosition();
		GameObject newTile = ObjectFactory.instance.pooledObject(this.terrainKeys.Next());
		this.addLeftTile(newTile, tilePosition);
		newTile = ObjectFactory.instance.pooledObject(this.terrainKeys.Next());
		this.addCenterTile(newTile, tilePosition);
		newTile = ObjectFactory.instance.pooledObject(this.terrainKeys.Next());
		this.addRightTile(newTile, tilePosition);
	}

	public void placeBlock(GameObject newBlock)
	{
		// Reparents the block into the workspace and lays out every workspace child again, which
		// also rebuilds terrainBlocks from the workspace.
		newBlock.transform.parent = this.workspaceRoot;
		this.placeAllBlocks(this.workspaceRoot);
	}

	/// <summary>
	/// Lays children out as rows of three: lane -1 is left, 0 center, 1 right, then z advances by
	/// gridSize. E.g. children 0..5 go to rows at z and z + gridSize.
	/// </summary>
	public void placeAllBlocks(Transform theParent)
	{
		this.terrainBlocks.Clear();
		List<GameObject> blocks = new List<GameObject>();
		foreach (Transform child in theParent)
		{
			blocks.Add(child.gameObject);
		}
		Vector3 position = this.lowerTilePosition.position;
		int lane = -1;
		for (int i = 0; i < blocks.Count; i++)
		{
			position.x = 0f;
			this.terrainBlocks.Add(blocks[i]);
			blocks[i].transform.localEulerAngles = this.oilers;
			if (lane == 0)
			{
				blocks[i].transform.localPosition = position;
				lane++;
			}
			else if (lane < 0)
			{
				// Lane -1 times -1 gives a factor of 1, so a left tile sits at exactly leftOffset.
				blocks[i].transform.localPosition = position + this.leftOffset * (lane * -1f);
				lane++;
			}
			else if (lane > 0)
			{
				blocks[i].transform.localPosition = position + this.rightOffset * lane;
				lane++;
				if (lane > 1)
				{
					lane = -1;
					position.z += this.gridSize;
				}
			}
		}
	}
}
