/*
 * Banks the object about its local z axis while it slides sideways and levels it again when it
 * stops. LateUpdate picks the target roll from the measured horizontal speed, and Update rotates
 * toward it.
 */
using UnityEngine;

public class PlaneRollController : MonoBehaviour
{
    private Vector3 lastPosition;
    private Vector3 thisPosition;

    private Vector3 oilers;

    private float destinationRoll;

    public float maxRoll = 25;
    public float maxRollSpeed = 25;

    // Use this for initialization
    public void Start()
    {
        lastPosition = transform.position;
        oilers = transform.localEulerAngles;
    }

    // Update is called once per frame
    public void Update()
    {
        if (GameController.instance.gameIsPaused == true)
        {
            return;
        }

        // The roll changes by at most maxRollSpeed degrees per second and takes the shorter way
        // round the circle.
        oilers.z = Mathf.MoveTowardsAngle(oilers.z, destinationRoll, maxRollSpeed * Time.deltaTime);
        transform.localEulerAngles = oilers;
    }

    void LateUpdate()
    {
        if (GameController.instance.gameIsPaused == true)
        {
            return;
        }

        thisPosition = transform.position;
        // Moving right faster than 1 unit per second rolls to -maxRoll, and moving left rolls to
        // +maxRoll. For example, -0.1 units in 0.02 s is -5, which gives +maxRoll.
        float xMovement = (thisPosition.x - lastPosition.x) / Time.deltaTime;
        lastPosition = thisPosition;

        if (xMovement > 1)
        {
            destinationRoll = -maxRoll;            
        }
        else if (xMovement < -1)
        {
            destinationRoll = maxRoll;
        }
        else
        {
            destinationRoll = 0; 
        }
    }
}
