/*
 * Holds one enemy type's settings, read by reset for health, score and boss status, plus a tag
 * list used to choose enemy types. Tags are added trimmed, and the tag "boss" marks the type as a
 * boss.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyInfo
{
	public string enemyID;
	public float health = 0;
	public int score = 0;
	public bool  isBoss = false;
	public string defaultGeometry;
	private AnimationInfo myAnimation;
	private List<string> tags = new List<string>();


	public EnemyInfo (string newID)
	{
		enemyID = newID;
		defaultGeometry = enemyID;
	}

	public override string ToString ()
	{
		if (myAnimation == null) {
			return "{" + enemyID + "} " + health.ToString () + " " + score.ToString ()
				+ "[" + defaultGeometry + "]";
		}

		return "{" + enemyID + "} " + health.ToString () + " " + score.ToString () 
			+ "anim: " + myAnimation.ToString();
	}

	public void attachAnimation (AnimationInfo animInfo)
	{
		myAnimation = animInfo;
	}

	/// <summary>
	/// Both bounds are inclusive, so health 5 matches the range 5 to 5.
	/// </summary>
	public bool matchesHealth (float min, float max)
	{
		if (health < min) {
			return false;
		} 

		if (health > max) {
			return false;
		}

		return true;
	}

	public bool matchesTag (string checkTag)
	{
		if (tags.Contains (checkTag)) {
			return true;
		}

		return false;
	}

	public  bool matchesTags (List<string> checkTags)
	{
		for (int i = 0; i < checkTags.Count; i++) {
			if (!tags.Contains (checkTags [i])) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Every checkTag is required. If the enemy has any of the terrain filter tags, it must also
	/// have theFilter, and a "-" followed by theFilter excludes it. With the filter "snow", tags
	/// {air, desert} fail when desert is a terrain tag, and {air, -snow} always fail.
	/// </summary>
	public bool matchesTags (List<string> checkTags, string theFilter, List<string> terrainFilterTags)
	{
		for (int i = 0; i < checkTags.Count; i++) {
			if (!tags.Contains (checkTags [i])) {
				return false;
			}
		}

		bool previousTerrainTypes = false;

		for (int i = 0; i < terrainFilterTags.Count; i++) {
			if (tags.Contains (terrainFilterTags[i])) {
				previousTerrainTypes = true;
			}
		}

		if (previousTerrainTypes) {
			if (!tags.Contains (theFilter)) {
				return false;
			}
		}

		if (tags.Contains ("-" + theFilter)) {
			return false;
		} 

		return true;
	}

	public void addTag (string tag)
	{
		tags.Add (tag.Trim ());

		if (matchesTag ("boss")) {
			isBoss = true;
		}
	}
}
