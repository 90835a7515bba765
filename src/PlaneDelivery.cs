/*
 * On Start, moves each child up to this object's parent, then destroys itself; children are
 * collected first because reparenting shrinks childCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaneDelivery : MonoBehaviour
{
	void Start()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			children.Add(transform.GetChild(i));
		}
		
		for (int i = 0; i < children.Count; i++)
		{
			children[i].parent = transform.parent;
		}
		
		Destroy(gameObject);
	}
}
