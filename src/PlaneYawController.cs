/*
 * Yaws the object by how far the player sits left or right of its home point, relative to the
 * player's distance cutoff.
 */
using UnityEngine;

public class PlaneYawController : MonoBehaviour
{
    public PlayerController thePlayer;
    private Vector3 oilers;

    public float maxYaw = 15;
    public float maxYawSpeed = 25;

    // Use this for initialization
    public void Start()
    {
        oilers = transform.localEulerAngles;
    }

    // Update is called once per frame
    public void Update()
    {
        if (GameController.instance.gameIsPaused == true)
        {
            return;
        }

        float currentX = transform.position.x;
        float homeX = thePlayer.playerMovement.playerHome.position.x;
        float distX = currentX - homeX;
        float percentageFromHome = Mathf.Abs(distX / thePlayer.playerMovement.distanceFromHomeCutoff);
        // Lerp clamps its fraction to 0 to 1, so beyond the cutoff the yaw stays at maxYaw. For
        // example, distX -3 with a cutoff of 6 gives 0.5, then 7.5, which is negated to -7.5.
        float destinationYaw = Mathf.Lerp(0, maxYaw, percentageFromHome);

        if (distX < 0)
        {
            destinationYaw = -destinationYaw;
        }

        // Each frame the angle closes the fraction maxYawSpeed * deltaTime of the remaining gap. A
        // fraction of 1 or more snaps straight to the target.
        oilers.y = Mathf.Lerp(oilers.y, destinationYaw, maxYawSpeed * Time.deltaTime);
        transform.localEulerAngles = oilers;
    }
}
