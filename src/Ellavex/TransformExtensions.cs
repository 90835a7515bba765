/*
 * Adds Transform helpers that clear all children and find the world-space box enclosing the meshes
 * beneath a transform.
 */
using UnityEngine;

namespace Ellavex
{
	public static class TransformExtensions
	{
		public static void DestroyChildren(this Transform t, bool immediate = false)
		{
			// Walks from the last child down, so a child removed at once by DestroyImmediate does
			// not shift the indices still to visit.
			for (int i = t.childCount - 1; i >= 0; i--) {
				GameObject child = t.GetChild(i).gameObject;
				if (immediate) Object.DestroyImmediate(child);
				else Object.Destroy(child);
			}
		}

		/// <summary>
		/// World box around the meshes under the transform; an empty box at its position when there
		/// is none.
		/// </summary>
		public static Bounds BoundsForTransform(this Transform t)
		{
			Vector3 min = t.position, max = t.position;
			bool found = false;
			foreach (MeshFilter filter in t.GetComponentsInChildren<MeshFilter>()) {
				if (filter.sharedMesh == null) continue;
				Bounds local = filter.sharedMesh.bounds;
				for (int corner = 0; corner < 8; corner++) {
					// Bits 0, 1 and 2 of corner pick the x, y and z sign; corner 5 (binary 101)
					// gives (+1, -1, +1).
					Vector3 offset = new Vector3((corner & 1) == 0 ? -1f : 1f, (corner & 2) == 0 ? -1f : 1f, (corner & 4) == 0 ? -1f : 1f);
					Vector3 p = filter.transform.TransformPoint(local.center + Vector3.Scale(local.extents, offset));
					// The first corner found replaces the start values, so the transform's own
					// position is not forced into the box.
					min = found ? Vector3.Min(min, p) : p;
					max = found ? Vector3.Max(max, p) : p;
					found = true;
				}
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
