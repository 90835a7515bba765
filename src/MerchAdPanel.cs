using UnityEngine;

/// <summary>
/// Marks a merchandise panel that MenuController shows after a game in Pax mode.
/// </summary>
public class MerchAdPanel : MonoBehaviour
{
}
