/*
 * Turns the object about its local y axis toward the way it is moving sideways. LateUpdate
 * measures horizontal speed after the frame's movement and picks a target angle. The next Update
 * then eases the y angle toward that target.
 */
using UnityEngine;

public class PlaneHeadRotator : MonoBehaviour
{
    private Vector3 lastPosition;
    private Vector3 thisPosition;

    private Vector3 oilers;

    private float destinationRotation;

    public float maxRotation = 25;
    public float maxRotationSpeed = 25;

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

        // MoveTowardsAngle turns at most maxRotationSpeed degrees per second along the shorter way
        // round and never overshoots the target.
        oilers.y = Mathf.MoveTowardsAngle(oilers.y, destinationRotation, maxRotationSpeed * Time.deltaTime);
        transform.localEulerAngles = oilers;
    }

    void LateUpdate()
    {
        if (GameController.instance.gameIsPaused == true)
        {
            return;
        }

        thisPosition = transform.position;
        // This is speed in units per second. For example, 0.05 units in 0.02 s gives 2.5, which is
        // above 1, so the target becomes -maxRotation. Speeds between -1 and 1 set the target to
        // 0.
        float xMovement = (thisPosition.x - lastPosition.x) / Time.deltaTime;
        lastPosition = thisPosition;

        if (xMovement > 1)
        {
            destinationRotation = -maxRotation;
        }
        else if (xMovement < -1)
        {
            destinationRotation = maxRotation;
        }
        else
        {
            destinationRotation = 0;
        }
    }
}
