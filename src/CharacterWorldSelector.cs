using UnityEngine;

/// <summary>
/// One pack block in the character world banner; CharacterWorldList scrolls to it by characterPackID.
/// </summary>
public class CharacterWorldSelector : MonoBehaviour
{
	public string characterPackID;
}
