/*
 * On Start, sets both this object and the bat geometry active if either is inactive.
 */
using UnityEngine;

public class InvisibleBatMonitor : MonoBehaviour
{
	public GameObject batGeo;
	
	void Start()
	{
		CheckForInvisible();
	}
	
	void FixedUpdate()
	{
	}
	
	void CheckForInvisible()
	{
		if (!gameObject.activeSelf || !batGeo.activeSelf)
		{
			batGeo.SetActive(true);
			gameObject.SetActive(true);
		}
	}
}
