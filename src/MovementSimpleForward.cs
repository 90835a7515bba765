using UnityEngine;

/// <summary>
/// Flies straight along its current forward.
/// </summary>
public class MovementSimpleForward : Movement
{
	public override void updateWhileAlive ()
	{
		myTransform.Translate (Vector3.forward * speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed ());
		position = myTransform.position;
	}
}
