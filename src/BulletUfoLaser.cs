/*
 * A laser that stays thin, 0.1 on x and y with its collider off, for timeToPrep seconds. It then
 * expands to full scale, enables the collider, starts its optional particle system and lasts
 * timeToLive seconds before cleanUp. explode keeps the model visible, and reset disables the
 * collider so a reused laser goes through its prep phase again.
 */
using UnityEngine;
using System.Collections;

public class BulletUfoLaser : Bullet
{
    public float timeToLive;
    public float timeToPrep;
    public ParticleSystem myParticleSystem;
    public override void bulletDidShoot()
    {
        bullet.transform.localScale = new Vector3(.1f, .1f, 1);
        if (myCollider == null)
        {
            myCollider = (Collider)GetComponent(typeof(Collider));
            if (myCollider == null)
            {
                myCollider = (Collider)GetComponentInChildren(typeof(Collider));
            }
        }
        myCollider.enabled = false;
        StartCoroutine(prepBullet());
    }
    IEnumerator prepBullet()
    {

        yield return new WaitForSeconds(timeToPrep);
        StartCoroutine(bulletIsActive());
    }
    IEnumerator bulletIsActive()
    {
        bullet.transform.localScale = Vector3.one;
        myCollider.enabled = true;
        if(myParticleSystem!=null)
        {
            myParticleSystem.Play(true);
        }
        yield return new WaitForSeconds(timeToLive);
        Invoke("cleanUp", 0f);
        // Deactivating the GameObject also stops this coroutine.
        gameObject.SetActive(false);
    }
    public override void explode(GameObject hitObject)
    {
        base.explode(hitObject);

        // The base explode hides the bullet, but it has to stay visible, so turn it back on.
        if (bullet != null)
        {
            bullet.SetActive(true);
        }
    }
    public override void reset()
    {
        base.reset();
        myCollider.enabled = false;
    }
}
