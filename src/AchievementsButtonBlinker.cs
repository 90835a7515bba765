/*
 * When its panel moves in, counts achievement levels that are unlocked but whose ticket has not
 * been collected. If there are any, it shows that count on a badge and cycles the button sprites.
 * Moving out stops the cycling and hides the badge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AchievementsButtonBlinker : MonoBehaviour
{
	public Image theButtonImage;
	public Sprite[] sprites;
	public GameObject badge;
	public Text badgeCount;
	public float fps = 3f;

	public void panelDidMoveIn()
	{
		if (this.sprites.Length == 0)
		{
			return;
		}
		this.theButtonImage.sprite = this.sprites[0];
		int ticketsToCollect = 0;
		for (int i = 0; i < SingletonMono<AchievementController>.instance.achievementGroups.Count; i++)
		{
			AchievementGroup achievementGroup = SingletonMono<AchievementController>.instance.achievementGroups[i];
			// Levels are numbered from 1, so j runs from 1 to levels.Count inclusive.
			for (int j = 1; j <= achievementGroup.levels.Count; j++)
			{
				if (achievementGroup.LevelUnlocked(j) && !achievementGroup.GotTicketForLevel(j))
				{
					ticketsToCollect++;
				}
			}
		}
		if (ticketsToCollect > 0)
		{
			base.StartCoroutine(this.blinky());
			this.badge.SetActive(true);
			this.badgeCount.text = ticketsToCollect.ToString();
		}
	}

	private IEnumerator blinky()
	{
		int index = 0;
		while (true)
		{
			if (index >= this.sprites.Length)
			{
				index = 0;
			}
			this.theButtonImage.sprite = this.sprites[index];
			index++;
			// Example: fps 3 waits about 0.33 seconds per sprite.
			yield return new WaitForSeconds(1f / this.fps);
		}
	}

	public void panelDidMoveOut()
	{
		base.StopAllCoroutines();
		this.badge.SetActive(false);
	}
}
