/*
 * Saves an object's starting local position and rotation in Awake, so resetTransform can restore
 * them exactly or, with randomTweakage on, restore them with a small random offset and a random
 * rotation.
 */
using UnityEngine;

public class TransformResetter : MonoBehaviour
{
	public Vector3 localPosition;

	public Quaternion localRotation;

	public bool randomTweakage = true;

	private void Awake()
	{
		this.localPosition = base.transform.localPosition;
		this.localRotation = base.transform.localRotation;
	}

	private void resetTransform()
	{
		if (this.randomTweakage)
		{
			// The offset stays within 0.01 units of the saved position; in this branch the saved
			// rotation is ignored and the rotation is fully random.
			base.transform.localPosition = this.localPosition + UnityEngine.Random.insideUnitSphere * 0.01f;
			base.transform.localRotation = UnityEngine.Random.rotation;
		}
		else
		{
			base.transform.localPosition = this.localPosition;
			base.transform.localRotation = this.localRotation;
		}
	}
}
