using UnityEngine;

/// <summary>
/// Unlocks the secret character of a mystery daily reward. The id is kept until it is unlocked,
/// so a reward that could not be shown is still given at the next fit-out (checkForYuley).
/// </summary>
public class DailyRewardMysteryController : MonoBehaviour
{
	const string pendingKey = "pending mystery reward";

	public void unlockMystery(string mysteryID)
	{
		EconomyController.setPlayerStringForKey(pendingKey, mysteryID);
		NotificationServer.instance.postNotification("SecretCharacterShouldUnlockNotification", mysteryID);
	}

	public static void checkForYuley()
	{
		string mysteryID = EconomyController.playerStringForKey(pendingKey, null);
		if (string.IsNullOrEmpty(mysteryID))
		{
			return;
		}
		if (!EconomyController.itemIsUnlocked(mysteryID))
		{
			EconomyController.unlockItem(mysteryID);
		}
		EconomyController.setPlayerStringForKey(pendingKey, string.Empty);
	}
}
