/*
 * Editor marker for a template enemy: it keeps the object's name as its prefab key plus
 * "_template" and draws a small triangle pointing along local +z.
 */
using UnityEngine;

public class EnemyTemplate : PrefabTemplate
{
	public Color gizmoColor = Color.white;
	public void OnDrawGizmos()
	{
		if (this.gameObject.name != prefabKey + "_template")
		{
			this.gameObject.name = prefabKey + "_template";
		}
		Gizmos.color = gizmoColor;
		Gizmos.matrix = transform.localToWorldMatrix;

		Vector3 v0 = Vector3.zero;
		Vector3 v1 = v0;
		Vector3 v2 = v0;
		Vector3 v3 = v0;
		v1.x = -1.0f/3.0f;
		v1.z = -1.0f/3.0f;
		Gizmos.DrawLine(v0, v1);

		v2.x = 1.0f/3.0f;
		v2.z = -1.0f/3.0f;
		Gizmos.DrawLine(v0, v2);

		v3.x = 0;
		v3.z = 0.5f;
		Gizmos.DrawLine(v0, v3);

		Gizmos.DrawLine(v2, v3);
		Gizmos.DrawLine(v1, v3);
		Gizmos.DrawLine(v2, v1);
	}
}
