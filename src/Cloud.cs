/*
 * Drifts a cloud along its local up axis and wraps it from maxY back to minY, with a random flip,
 * size and speed jitter set once in Start. Show and hide notifications slide it sideways between
 * its starting x and either minY or maxY, which serve as x endpoints here. Hiding deactivates it
 * once the slide ends.
 */
using UnityEngine;
using System;

public class Cloud : MonoBehaviour
{
    public float speed = -2f;
    public float minY = -20;
    public float maxY = 20;
    float startX;

    void Start()
    {
        Vector3 scale = transform.localScale;
        if (UnityEngine.Random.value > 0.5)
        {
            scale.x *= -1;
        }
        // Scale varies by up to 10 percent either way and speed by up to 0.05, so clouds from one
        // prefab do not move in lockstep.
        scale *= UnityEngine.Random.Range(0.9f, 1.1f);
        transform.localScale = scale;

        speed += UnityEngine.Random.Range(-0.05f, 0.05f);

       NotificationServer.instance.addObserver(gameObject, "CloudsShouldShowNotification", showCloud);
       NotificationServer.instance.addObserver(gameObject, "CloudsShouldHideNotification", hideCloud);

	   startX = transform.localPosition.x;
    }

    public void showCloud(object note)
    {
        float endX = maxY;
        if (UnityEngine.Random.value > 0.5)
        {
            endX = minY;
        }
	    
        gameObject.SetActive(true);
	    
        Vector3 pos = transform.localPosition;
        AnimationHelper.lerpMe(this, 0.5f, (lerpValue) => {
            // Re-reads the position on each step and overwrites only x, so vertical drift from
            // Update continues during the slide.
            pos = transform.localPosition;
            pos.x = Mathf.Lerp(endX, startX, lerpValue);
            transform.localPosition = pos;
        }, () => {
        });
    }


    public void hideCloud(object note)
    {
        float endX = maxY;
        if (UnityEngine.Random.value > 0.5)
        {
            endX = minY;
        }

        Vector3 pos = transform.localPosition;
        AnimationHelper.lerpMe(this, 1f, (lerpValue) => {
            pos = transform.localPosition;
            pos.x = Mathf.Lerp(startX, endX, lerpValue);
            transform.localPosition = pos;
        }, () => {
            gameObject.SetActive(false);
        });
    }
    
    
    void Update()
    {
       transform.Translate(Vector3.up * speed * Time.deltaTime, Space.Self);
        if (transform.localPosition.y > maxY)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, minY, transform.localPosition.z);
        }
    }
}
