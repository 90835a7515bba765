using UnityEngine;

namespace Ellavex
{
	public static class TransformExtensions
	{
		public static void DestroyChildren(this Transform t, bool immediate = false)
		{
			for (int i = t.childCount - 1; i >= 0; i--) {
				GameObject child = t.GetChild(i).gameObject;
				if (immediate) Object.DestroyImmediate(child);
				else Object.Destroy(child);
			}
		}

		/// <summary>
		/// World bounds of every renderer under the transform; an empty box at its position when
		/// there is none.
		/// </summary>
		public static Bounds BoundsForTransform(this Transform t)
		{
			Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
			if (renderers.Length == 0) return new Bounds(t.position, Vector3.zero);
			Bounds bounds = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++) bounds.Encapsulate(renderers[i].bounds);
			return bounds;
		}
	}
}
