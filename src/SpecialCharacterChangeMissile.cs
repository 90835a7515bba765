/*
 * While its special runs, this swaps the player's saturnMissiles bullet prefab for newMissile, and
 * on end restores the launcher's own defaultMissile.
 */
using UnityEngine;

public class SpecialCharacterChangeMissile : MonoBehaviour {

	public Bullet newMissile;

	private Bullet defaultMissile;
	private PlayerController thePlayer;

	public void specialShouldStart() {
		thePlayer = GameController.instance.player;
		thePlayer.saturnMissiles.bulletPrefab = newMissile;
	}

	public void specialShouldEnd() {
		thePlayer = GameController.instance.player;
		thePlayer.saturnMissiles.bulletPrefab = thePlayer.saturnMissiles.defaultMissile;
	}

}
