/*
 * Slides the object along local z at speed scaled by gameplay speed, keeping x and y from
 * initialisation. checkForCull is overridden to do nothing, so this mover is never culled.
 */
using UnityEngine;

public class MovementTreadmill : Movement {

	public override void initializeMover () {
		position = myTransform.localPosition;
	}
	
	public override void updateWhileAlive () {
		float realSpeed = speed * GameController.instance.GetGamePlaySpeed() * Time.deltaTime;
		position.z += direction.z * realSpeed;
		myTransform.localPosition = position;
	}
	
	public override void checkForCull ()
	{
	}

}
