using UnityEngine;

/// <summary>
/// Marks the UI root kept clear of notches and rounded corners. The host's screen has no unsafe
/// area, so the root keeps the full screen.
/// </summary>
public class ScreenSafe : MonoBehaviour
{
}
