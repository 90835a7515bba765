using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The starter pack offer panel; starterPackInfo lists what the pack holds, one item a line.
/// </summary>
public class StarterPackPanel : MonoBehaviour
{
	public const string starterPackKey = "itempack_starter_01";

	public static string starterPackInfo()
	{
		List<string> names = new List<string>();
		foreach (string item in EconomyController.instance.itemsInPack(starterPackKey))
		{
			names.Add(LocalizationController.stringForKey(item));
		}
		return string.Join("\n", names.ToArray());
	}
}
