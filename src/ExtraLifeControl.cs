using UnityEngine;

/// <summary>
/// Extra lives for one run: a hit with a life left consumes it instead of doing damage. Reset
/// restores the starting count, one more under the "start with shield" modifier.
/// </summary>
public class ExtraLifeControl : MonoBehaviour
{
	public int startingExtraLives;
	public GameObject extraLifeVisual;

	private int extraLives;

	public bool hasExtraLife()
	{
		return extraLives > 0;
	}

	public void consumeExtraLife()
	{
		if (extraLives > 0) {
			extraLives--;
		}
		updateVisual();
	}

	public void reset()
	{
		extraLives = startingExtraLives;
		DailyMissionController missions = SingletonMono<DailyMissionController>.instance;
		if (missions != null && missions.ModifierIsActive(GameModifier.SHIELD_START_WITH)) {
			extraLives++;
		}
		updateVisual();
	}

	private void updateVisual()
	{
		if (extraLifeVisual != null) {
			extraLifeVisual.SetActive(extraLives > 0);
		}
	}
}
