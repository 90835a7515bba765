using UnityEngine;

/// <summary>
/// Moves the world-space UI under it out of view while banners cover the screen, and back.
/// </summary>
public class WorldUIParker : MonoBehaviour
{
	public Vector3 parkOffset = new Vector3(0, 1000, 0);

	bool parked;

	public void park()
	{
		if (parked) { return; }
		parked = true;
		transform.localPosition += parkOffset;
	}

	public void show()
	{
		if (!parked) { return; }
		parked = false;
		transform.localPosition -= parkOffset;
	}
}
