/*
 * Plays a pooled explosion at this object's position unless quality settings rule it out, and
 * returns it to the pool two seconds later. The low and medium flags are checked against overall
 * quality, then explosion quality set to off skips it too.
 */
using UnityEngine;

public class ExplosionFromPool : MonoBehaviour
{
	public GameObject prefab;
	public bool disableOnLowEnd;
	public bool disableOnMediumEnd;

	public void explodeMe()
	{
		if (disableOnLowEnd && LODController.instance.Quality == LODController.DeviceQualityLevel.Low)
		{
			return;
		}

		if (disableOnMediumEnd && LODController.instance.Quality == LODController.DeviceQualityLevel.Medium)
		{
			return;
		}

		if (LODController.instance.ExplosionQuality == LODController.DeviceQualityLevel.Off)
		{
			return;
		}
		
		GameObject explosion = ObjectFactory.instance.pooledObject(prefab);
        explosion.transform.parent = null;
        explosion.transform.position = gameObject.transform.position;
		explosion.transform.localRotation = Quaternion.identity;

        MonoBehaviourThatPools poolSystem = explosion.GetComponent<MonoBehaviourThatPools>();
        AnimationHelper.playAfterDelay(poolSystem, 2.0f, () => {
            ObjectFactory.instance.returnPooledObject(poolSystem.gameObject);
        });

        explosion.SendMessage("startSystem", SendMessageOptions.DontRequireReceiver);
	}
}
