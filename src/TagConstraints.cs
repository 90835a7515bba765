/*
 * A serializable holder pairing min and max counts, both defaulting to 1, with a list of
 * prerequisite tags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TagConstraints
{
	public int min = 1;
	public int max = 1;
	public List<string> prerequisiteTags;
}
