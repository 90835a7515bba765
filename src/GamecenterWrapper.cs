using Ellavex;
using UnityEngine;

/// <summary>
/// Has no behaviour; its Update method is empty.
/// </summary>
public class GamecenterWrapper : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}


}
