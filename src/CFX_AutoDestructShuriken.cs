/*
 * Registers a component with no fields or behaviour under the Effects/Common menu path.
 */
using UnityEngine;

[AddComponentMenu("Effects/Common/Auto Destruct Shuriken")]
public class CFX_AutoDestructShuriken : MonoBehaviour {

}
