/*
 * Turns an enemy about the vertical axis toward or away from the player, or randomly left/right or
 * up/down, as its wave's orientation asks.
 */
using UnityEngine;

/// <summary>
/// Turns the enemy's model to the orientation its wave asks for; movement keeps its own heading.
/// </summary>
public class EnemyOrienter : MonoBehaviour
{
	public void alignEnemy (WaveEnemyOrientation orientation)
	{
		// Back is kept for any other orientation, and when there is no player.
		Vector3 facing = Vector3.back;
		Transform player = GameController.instance.playerTarget;
		if (player != null && (orientation == WaveEnemyOrientation.towardsPlayer || orientation == WaveEnemyOrientation.invertTowardsPlayer)) {
			facing = player.position - transform.position;
			// Dropping height keeps the turn to yaw; a player straight above leaves a zero vector,
			// which the check below skips.
			facing.y = 0f;
			if (orientation == WaveEnemyOrientation.invertTowardsPlayer) {
				facing = -facing;
			}
		} else if (orientation == WaveEnemyOrientation.randomlyFaceLeftOrRight) {
			facing = Random.Range (0, 2) == 0 ? Vector3.left : Vector3.right;
		} else if (orientation == WaveEnemyOrientation.randomlyFaceUpOrDown) {
			facing = Random.Range (0, 2) == 0 ? Vector3.forward : Vector3.back;
		}
		if (facing != Vector3.zero) {
			transform.rotation = Quaternion.LookRotation (facing);
		}
	}
}
