/*
 * Moves its panel out through PanelMover secondsTillHide seconds after the panel moves in, unless
 * the panel starts moving out first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HideSelfAfterSeconds : MonoBehaviour
{
	public float secondsTillHide = 3;

	void panelDidMoveIn() {
		StartCoroutine("countDown");
	}

	void panelWillMoveOut() {
		StopAllCoroutines();
	}

	IEnumerator countDown() {
		yield return new WaitForSeconds(secondsTillHide);

		PanelMover mover = GetComponent<PanelMover>();
		mover.movePanelOut();
	}
}
