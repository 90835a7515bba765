/*
 * Calls updatePosition on this object's Movement component every frame.
 */
using UnityEngine;

public class Treadmill : MonoBehaviour 
{
	private Movement myMover;

	void Start ()
	{
		myMover = GetComponent (typeof(Movement)) as Movement;
	}

	void Update ()
	{
		myMover.updatePosition ();
	}
}
