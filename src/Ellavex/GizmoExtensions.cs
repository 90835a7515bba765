/*
 * Draws scene-view debug wireframes from line segments, each sized by one length; the arrow and
 * triangle point along the rotation's forward axis.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ellavex
{
	/// <summary>
	/// Gizmo shapes drawn with Gizmos.DrawLine in the current Gizmos.color.
	/// </summary>
	public static class GizmoExtensions
	{
		public static void DrawCross(Vector3 position, float size)
		{
			// Half the size each way, so each of the three axis lines is size long and centred on
			// position.
			float h = size * 0.5f;
			Gizmos.DrawLine(position - Vector3.right * h, position + Vector3.right * h);
			Gizmos.DrawLine(position - Vector3.up * h, position + Vector3.up * h);
			Gizmos.DrawLine(position - Vector3.forward * h, position + Vector3.forward * h);
		}

		public static void DrawArrow(Vector3 position, Quaternion rotation, float size)
		{
			Vector3 tip = position + rotation * Vector3.forward * size;
			Gizmos.DrawLine(position, tip);
			// Each barb runs back and to the side at 45 degrees and is about 0.35 of size long,
			// since its 0.25 is applied to a diagonal of length root 2.
			Gizmos.DrawLine(tip, tip + rotation * (Vector3.back + Vector3.left) * size * 0.25f);
			Gizmos.DrawLine(tip, tip + rotation * (Vector3.back + Vector3.right) * size * 0.25f);
		}

		public static void DrawTriangle(Vector3 position, Quaternion rotation, float size)
		{
			Vector3 tip = position + rotation * Vector3.forward * size;
			Vector3 left = position + rotation * Vector3.left * size * 0.5f;
			Vector3 right = position + rotation * Vector3.right * size * 0.5f;
			Gizmos.DrawLine(tip, left);
			Gizmos.DrawLine(left, right);
			Gizmos.DrawLine(right, tip);
		}

		public static void DrawLineArray(List<Vector3> points)
		{
			// Draws an open chain of segments; a list of fewer than two points draws nothing.
			for (int i = 1; i < points.Count; i++) Gizmos.DrawLine(points[i - 1], points[i]);
		}
	}
}
