/*
 * A serializable pairing of a system language with a JSON text asset, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class JSONForLanguage {
	
	
	public SystemLanguage language;
	public TextAsset jsonFile;
}
