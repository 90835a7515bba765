/*
 * Destroys its own GameObject on Awake, so that object does not remain in the running scene.
 */
using UnityEngine;

public class Workspace : MonoBehaviour
{
    void Awake ()
    {
        Destroy(gameObject);
    }
}
