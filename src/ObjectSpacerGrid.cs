using UnityEngine;

/// <summary>
/// The root that generated enemy previews are placed under.
/// </summary>
public class ObjectSpacerGrid : MonoBehaviour
{
}
