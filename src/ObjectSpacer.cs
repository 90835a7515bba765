using UnityEngine;

/// <summary>
/// Lays its children out in a row, horizontalSpace apart on local x, in sibling order.
/// </summary>
public class ObjectSpacer : MonoBehaviour
{
	public float horizontalSpace = 1f;
	public Vector3 lastItemPosition;

	public void placeObject(GameObject theObject)
	{
		theObject.transform.SetParent(transform, false);
	}

	public void spaceObjects()
	{
		lastItemPosition = Vector3.zero;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			Vector3 pos = child.localPosition;
			pos.x = i * horizontalSpace;
			child.localPosition = pos;
			lastItemPosition = pos;
		}
	}

	public void clearObjects()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
		lastItemPosition = Vector3.zero;
	}
}
