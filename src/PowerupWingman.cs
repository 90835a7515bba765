/*
 * A wingman pickup. reset restarts any ModelSwapAnimation on the object. applyPowerup posts the
 * wingman-upgrade and pickup notifications, plays the player's upgrade particles and raises
 * missile damage.
 */
using UnityEngine;
using Ellavex;

public class PowerupWingman : Powerup
{
    public override void reset()
    {
        base.reset();
        var modelSwapAnimation = GetComponent<ModelSwapAnimation>();
        if (modelSwapAnimation != null)
        {
            modelSwapAnimation.startAnimation();
        }
    }

    public override void applyPowerup(PlayerController player)
    {
        NotificationServer.instance.postNotification("WingmanShouldUpgradeNotification");
        NotificationServer.instance.postNotification("PowerupWasPickedUp");

        player.playWingcatUpgradeParticles();

        player.saturnMissiles.increaseMissileDamage();
    }
}
