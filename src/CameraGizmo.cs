/*
 * Draws an editor gizmo outline of a rectangle from four corner transforms, plus a cross through
 * its middle from four edge-midpoint transforms. Nothing is drawn if any corner is unassigned.
 */
using UnityEngine;

public class CameraGizmo : MonoBehaviour {

	public Transform topLeft;
	public Color gizmoColor = Color.white;
	public Transform topRight;
	public Transform bottomLeft;
	public Transform bottomRight;
	public Transform topCenter;
	public Transform rightCenter;
	public Transform leftCenter;
	public Transform bottomCenter;

	void OnDrawGizmos() {
		if(topLeft == null || topRight == null|| bottomRight == null || bottomLeft == null) {
			return;
		}

		Gizmos.color = gizmoColor;
		Gizmos.DrawLine(topLeft.position, topRight.position);
		Gizmos.DrawLine(topRight.position, bottomRight.position);
		Gizmos.DrawLine(bottomRight.position, bottomLeft.position);
		Gizmos.DrawLine(bottomLeft.position, topLeft.position);

		// Checked after the outline is drawn, so missing midpoints only omit the cross.
		if(topCenter == null || rightCenter == null || leftCenter == null || bottomCenter == null) {
			return;
		}

		Gizmos.DrawLine(topCenter.position, bottomCenter.position);

		Gizmos.DrawLine(rightCenter.position, leftCenter.position);
	}
}
