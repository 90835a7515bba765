using UnityEngine;

/// <summary>
/// Points at the free-tickets line of a panel so it can be shown only when tickets were given.
/// </summary>
public class FreeTicketsTextReference : MonoBehaviour
{
	public GameObject theThing;
}
