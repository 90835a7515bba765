using UnityEngine;
using Ellavex;

/// <summary>
/// Has no behaviour. Start and Update are empty.
/// </summary>
public class BackdropHelper : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
