using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GunshotKeyframe
{
    public float time = 0f;
    public float yAngle = 0.0f;
    public Bullet bulletPrefab;
    public bool shouldShoot = true;
}

public class PatternGun : AutoGun
{
    public List<GunshotKeyframe> pattern = new List<GunshotKeyframe>();

    private Bullet patternBullet;


    public bool isPlayer;

    public override IEnumerator shooty()
    {
        // An empty pattern has no keyframes to index, so the coroutine ends before setting
        // isShooting.
        if (pattern.Count == 0)
            yield break;

        patternBullet = bulletPrefab;

        // for backwards comptability, add in the initial shot delay
        yield return new WaitForSeconds(initialShotDelay);

        // start the gun going, start at the right angle
        int keyIndex = 0;
        float thisTime = 0.0f;

        isShooting = true;

        // Keyframe times are absolute from the start of the pattern; the first one is waited out
        // before the first shot.
        float waitTime = pattern[keyIndex].time;
        thisTime = pattern[keyIndex].time;
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        bool shouldShoot = false;

        Vector3 oilers = transform.localEulerAngles;

        while (true)
        {
            shouldShoot = pattern[keyIndex].shouldShoot;
            oilers.y = pattern[keyIndex].yAngle;
            // A keyframe without its own prefab falls back to the gun's bulletPrefab.
            if (pattern[keyIndex].bulletPrefab == null)
            {
                patternBullet = bulletPrefab;
            }
            else
            {
                patternBullet = pattern[keyIndex].bulletPrefab;
            }

            // advance the key index
            keyIndex++;
            // On wrap-around thisTime resets, so the next wait is the first keyframe's time; times
            // 0, 0.5, 1 give waits 0.5, 0.5, 0.
            if (keyIndex >= pattern.Count)
            {
                thisTime = 0.0f;
                keyIndex = 0;
            }
            // The wait is the gap to the next keyframe; times out of ascending order give a
            // negative gap, which waits roughly a frame.
            waitTime = pattern[keyIndex].time - thisTime;
            thisTime = pattern[keyIndex].time;

            // only shoot if were on screen, or if the player
            transform.localEulerAngles = oilers;
            // Player guns fire anywhere; enemy guns only inside the firing range.
            if (isPlayer || GameController.positionIsInFiringRange(transform.position))
            {
                // if were still shooting, shoot now
                if (canShoot && shouldShoot)
                {
                    shootBullet();
                }
            }

            yield return new WaitForSeconds(waitTime);
            // if we're paused, wait for it to unpause
            while (GameController.instance.gameIsPaused == true)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public override void shootOnce()
    {
        gameObject.SetActive(true);
        StartCoroutine(shootOnePattern());
    }

    /// <summary>
    /// Plays the pattern a single time, with no wrap back to the first keyframe.
    /// </summary>
    IEnumerator shootOnePattern()
    {
        if (pattern.Count == 0)
            yield break;

        patternBullet = bulletPrefab;

        // for backwards comptability, add in the initial shot delay
        yield return new WaitForSeconds(initialShotDelay);

        // start the gun going, start at the right angle
        int keyIndex = 0;
        float thisTime = 0.0f;

        isShooting = true;

        float waitTime = pattern[keyIndex].time;
        thisTime = pattern[keyIndex].time;
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        bool shouldShoot = false;

        Vector3 oilers = transform.localEulerAngles;

        while (keyIndex < pattern.Count)
        {
            shouldShoot = pattern[keyIndex].shouldShoot;
            oilers.y = pattern[keyIndex].yAngle;
            if (pattern[keyIndex].bulletPrefab == null)
            {
                patternBullet = bulletPrefab;
            }
            else
            {
                patternBullet = pattern[keyIndex].bulletPrefab;
            }

            if (keyIndex + 1 < pattern.Count)
            {
                // The wait is the gap to the next keyframe, as in the looping pattern.
                waitTime = pattern[keyIndex + 1].time - thisTime;
                thisTime = pattern[keyIndex + 1].time;
            }

            // only shoot if were on screen, or if the player
            transform.localEulerAngles = oilers;

            if (isPlayer || GameController.positionIsInFiringRange(transform.position))
            {
                // if were still shooting, shoot now
                if (canShoot && shouldShoot)
                {
                    MDebug.Log("SHOOT PATTERN BULLET: " + gameObject.name + " " + transform.parent.name + " " + transform.parent.parent.name, null);
                    shootBullet();
                }
            }
            yield return new WaitForSeconds(waitTime);
            // if we're paused, wait for it to unpause
            while (GameController.instance.gameIsPaused == true)
            {
                yield return new WaitForSeconds(0.1f);
            }
            keyIndex++;
        }
    }

    public override void shootBullet()
    {
        BulletController.shootBullet(patternBullet, transform, bulletDamage, bulletSpeed, enemyID);
        handleSoundEvent();
    }
}
