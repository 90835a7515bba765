/*
 * Fires each listed gun once whenever bulletDidExplode is called on this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootOnBulletExplodeHandler : MonoBehaviour
{
	public List<AutoGun> guns = new List<AutoGun>();

	public void bulletDidExplode ()
	{
		for (int i = 0; i < guns.Count; i++) {
			guns [i].shootOnce ();
		}
	}
}
