/*
 * A delayed strike. bulletDidShoot places a target reticle at targetPos and remembers that spot;
 * after timeToPrep plus timeToLive seconds, an explosion effect spawns there and the bullet is
 * cleaned up. The reticle goes back to the pool either from the 2.5-second delayed callback or
 * from the strike, whichever comes first. The targetReticalPoolBehaviour field records which
 * reticle is still held, so each is returned only once. reset keeps the collider disabled.
 */
using System.Collections;
using UnityEngine;

public class BulletDrYesBomb : Bullet
{
    public float timeToLive;
    public float timeToPrep;
    public GameObject[] explosionTemplates;
    public Transform targetPos;
    MonoBehaviourThatPools targetReticalPoolBehaviour;
    Vector3 strikePosition;

    public override void bulletDidShoot()
    {
        StartCoroutine(prepBullet());
        
        // Get a target retical animation and position it.
        var targetReticalObject = ObjectFactory.instance.pooledObject(ObjectFactory.instance.targetRetical);
        targetReticalObject.transform.parent = null;
        targetReticalObject.transform.position = targetPos.transform.position;
        strikePosition = targetReticalObject.transform.position;

        // We'll need to return the retical to the pool later so we hold on to a handle.
        targetReticalPoolBehaviour = targetReticalObject.GetComponent<MonoBehaviourThatPools>();

        // Cleanup the retical after it's done with its animation.
        var reticle = targetReticalPoolBehaviour;
        // The callback compares against the field, so a reticle already returned by the strike, or
        // replaced by a newer shot, is not returned again.
        AnimationHelper.playAfterDelay(reticle,2.5f,()=>
        {
            if (targetReticalPoolBehaviour == reticle)
            {
                targetReticalPoolBehaviour = null;
                reticle.returnSelfToPool();
            }
        });
    }

    IEnumerator prepBullet()
    {
        yield return new WaitForSeconds(timeToPrep);
        // The two waits are chained, so the strike comes after timeToPrep + timeToLive, for
        // example 1 + 2 = 3 seconds.
        StartCoroutine(bulletIsActive());
    }

    IEnumerator bulletIsActive()
    {
        yield return new WaitForSeconds(timeToLive);
        explodeMe();
        if (targetReticalPoolBehaviour != null)
        {
            targetReticalPoolBehaviour.returnSelfToPool();
            targetReticalPoolBehaviour = null;
        }
        Invoke("cleanUp", 0f);
        // Deactivating the GameObject also stops this coroutine.
        gameObject.SetActive(false);
    }

    public void explodeMe()
    {
        GameObject explodey;
        // With no templates configured, the factory's default explosion is used; otherwise one is
        // picked at random.
        if (explosionTemplates.Length == 0)
        {
            explodey = ObjectFactory.instance.pooledObject(ObjectFactory.instance.defaultExplosionTemplate);
        }
        else
        {
            var rando = Random.Range(0, explosionTemplates.Length);
            explodey = ObjectFactory.instance.pooledObject(explosionTemplates[rando]);
        }
        explodey.transform.parent = null;
        // The explosion is placed at strikePosition, where the reticle was put, not at the
        // bullet's own position.
        explodey.transform.position = strikePosition;

        var theSystem = explodey.GetComponent<MonoBehaviourThatPools>();

        // The explosion object goes back to the factory pool after 5 seconds, scheduled through
        // its own pooled behaviour.
        AnimationHelper.playAfterDelay(theSystem, 5f, () =>
        {
            ObjectFactory.instance.returnPooledObject(theSystem.gameObject);
        });

        // startSystem is sent on the next frame, after the object has been positioned; objects
        // without a receiver ignore it.
        AnimationHelper.playOnNextFrame(this, () =>
        {
            explodey.SendMessage("startSystem", SendMessageOptions.DontRequireReceiver);
        });
    }

    public override void explode(GameObject hitObject)
    {
        base.explode(hitObject);

        // The base explode hides the bullet, but it has to stay visible, so turn it back on.
        if(bullet != null)
        {
            bullet.SetActive(true);
        }
    }

    public override void reset()
    {
        base.reset();
        // The collider is switched off again after the base reset enables it.
        myCollider.enabled = false;
    }
}
