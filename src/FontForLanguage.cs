using UnityEngine;

/// <summary>
/// Pairs a language with the font used to show its text.
/// </summary>
[System.Serializable]
public class FontForLanguage {
	public SystemLanguage language; // so it shows up in the inspector
	public Font font;
}
