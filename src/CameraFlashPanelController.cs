/*
 * Moves its panel straight back out as soon as it has moved in.
 */
using UnityEngine;

public class CameraFlashPanelController : MonoBehaviour {

	public void panelDidMoveIn(){
		SendMessage ("movePanelOut", SendMessageOptions.DontRequireReceiver);
	}
}
