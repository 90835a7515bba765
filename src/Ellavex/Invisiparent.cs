/*
 * Draws an editor gizmo at this object's position in the chosen color when showsGizmo is on: an
 * arrow along its rotation if drawsArrow is set, otherwise a cross, both sized by size.
 */
using UnityEngine;
namespace Ellavex
{
	public class Invisiparent : MonoBehaviour
	{
		public bool drawsArrow = false;
		public float size = 1f;
		public bool showsGizmo = true;

		[Tooltip("Only applies to editor, not player")]
		public Color color = Color.yellow;

		private void OnDrawGizmos()
		{
			if (!showsGizmo)
			{
				return;
			}

			Gizmos.color = color;
			var pos = transform.position;
			if (drawsArrow)
			{
				GizmoExtensions.DrawArrow(pos, transform.rotation, size);
			}
			else
			{
				GizmoExtensions.DrawCross(pos, size);
			}
		}

	}
}
