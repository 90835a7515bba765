/*
 * Fires volleys of bullets spread evenly over an arc and repeats them on a timer. shooty waits the
 * initial delay, then loops: it waits out any pause, fires if allowed, and waits the shot delay.
 * shootBullet steps the gun through each angle and spawns one bullet per step, then plays the
 * sound once per volley.
 */
using UnityEngine;
using System.Collections;

//static shots, there are a FIXED number of bullets between 0 and 360 degrees
//only for the player

public class Player360Gun : AutoGun
{
    public int bulletCount = 5;
    public float arcLengthDegrees = 45;
    
    public override IEnumerator shooty()
    {
        // set the delay and firing delays, with the pro mode scale..
        float activeDelay = shotDelay * GameController.instance.ProModeTimeBulletScale();
        float activeInitialDelay = initialShotDelay * GameController.instance.ProModeTimeBulletScale();

        // maybe add a bit of randomness
        if (randomShotTweakage)
        {
            // The random range is a percentage of the unscaled delays, while the pro mode scale
            // applies only to the base value.
            activeDelay += Random.Range(-randomTweakagePercent * shotDelay, randomTweakagePercent * shotDelay);
            activeInitialDelay += Random.Range(-randomTweakagePercent * initialShotDelay, randomTweakagePercent * initialShotDelay);
        }

        yield return new WaitForSeconds(activeInitialDelay);


        isShooting = true;

        while (true)
        {
            while (GameController.instance.gameIsPaused == true)
            {                
                yield return new WaitForSeconds(.1f);
            }

            if (canShoot)
            {
                shootBullet();
            }

            yield return new WaitForSeconds(activeDelay);
        }
    }

    public override void shootBullet()
    {
        if (bulletSpeed < .01f)
            return;

        Vector3 oilers = transform.localEulerAngles;
        // For 5 bullets over 45 degrees, the step is 11.25 and the start is -22.5, giving -22.5,
        // -11.25, 0, 11.25 and 22.5, so both edges are included.
        float angle_step = arcLengthDegrees / (bulletCount - 1);
        float starting_angle = ((arcLengthDegrees / 2) * -1);

        // For a full circle the step becomes 360/count and the start moves one step past -180, so
        // -180 and 180 are not both fired. For example, 4 bullets give -90, 0, 90 and 180. The
        // field itself stays at 360 afterwards.
        if (arcLengthDegrees > 359.0f)
        {
            arcLengthDegrees = 360.0f;
            angle_step = arcLengthDegrees / bulletCount;
            starting_angle = starting_angle + (angle_step);
        }

        for (int i = 0; i < bulletCount; i++)
        {
            oilers.y = starting_angle + (i * angle_step);

            // After the loop the gun keeps the last bullet's angle, while its x and z angles are
            // unchanged.
            transform.localEulerAngles = oilers;
            BulletController.shootBullet(bulletPrefab, transform, bulletDamage, bulletSpeed, enemyID);
        }

        //play sound effect
        handleSoundEvent();
    }
}
