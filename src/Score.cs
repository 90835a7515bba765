using UnityEngine;

/// <summary>
/// Holds no state or behaviour; only Unity's empty Start and Update hooks.
/// </summary>
public class Score : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
