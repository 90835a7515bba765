/*
 * A spray bullet with three phases after bulletDidShoot: a timeToPrep wait with the collider off
 * and the model flattened on z, a scaleLerpTime grow-out, then timeToLive seconds with the
 * collider on before cleanUp. explode keeps the model visible, so hits don't hide the stream.
 */
using UnityEngine;
using System.Collections;

public class BulletRainbowVomit : Bullet
{
    public float timeToLive;
    public float timeToPrep;
    public float scaleLerpTime = .05f;

    public override void bulletDidShoot()
    {
        bullet.transform.localScale = new Vector3(1, 1, .01f);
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
        var endTime = Time.time + scaleLerpTime;
        while(Time.time < endTime)
        {
            var frameTime = endTime - Time.time;
            // percentDone runs from 0 to 1; with scaleLerpTime 0.05 and 0.02 seconds left, it is 1
            // - 0.02/0.05 = 0.6.
            var percentDone = 1-frameTime/scaleLerpTime;
            var newScale = Vector3.Lerp(new Vector3(1, 1, .1f),Vector3.one,percentDone);
            bullet.transform.localScale = newScale;
            yield return null;
        }
        // Hits become possible only once the grow-out loop has ended.
        myCollider.enabled = true;
        yield return new WaitForSeconds(timeToLive);
        Invoke("cleanUp", 0f);
        gameObject.SetActive(false);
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
        // reset turns the collider back off because Bullet.reset enables it; after that, only the
        // coroutine started by bulletDidShoot enables it again.
        myCollider.enabled = false;
    }

}
