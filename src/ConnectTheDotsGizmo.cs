/*
 * In the editor, draws a polyline through the dots in array order. A null or empty array draws
 * nothing, and a single dot draws no segment.
 */
using UnityEngine;

public class ConnectTheDotsGizmo : MonoBehaviour {

	public Transform[] dots;
	public Color gizmoColor = Color.red;

	void OnDrawGizmos() {
		if(dots == null) {
			return;
		}

		if(dots.Length == 0) {
			return;
		}

		Gizmos.color = gizmoColor;
		for(int i = 1; i < dots.Length; i++) {
			Gizmos.DrawLine(dots[i-1].position, dots[i].position);
		}
	}
}
