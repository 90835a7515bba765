/*
 * Drives a group of EnemyControllers as a single pooled unit: pool entry, pool exit and reset are
 * passed to every member, and the fleet's own Update only moves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyFleetController : EnemyController
{
	public List<EnemyController> fleet = new List<EnemyController> ();
	
	public override void OnEnterPool (MonoBehaviourObjectPool thePool)
	{
		StopAllCoroutines ();
		NotificationServer.instance.removeObserver (gameObject, "GameOverNotification");

		for (int i = 0; i < fleet.Count; i++) {
			fleet [i].OnEnterPool (thePool);
		}
	}
	
	public override void OnExitPool (MonoBehaviourObjectPool thePool)
	{
		StopAllCoroutines ();

		for (int i = 0; i < fleet.Count; i++) {
			fleet [i].OnExitPool (thePool);
		}
	}
	
	public override void reset ()
	{
		for (int i = 0; i < fleet.Count; i++) {
			// Each member is woken before its reset, so collisions and the floaty are back on when
			// the member starts its new life.
			fleet [i].dormant (false);
			fleet [i].reset ();
		}
		 
		killed = false;
	}
	
	private void Update ()
	{
		if (killed) {
			return;
		}
		
		mover.updatePosition ();
	}
}
