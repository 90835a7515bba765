/*
 * While its panel is in, cycles the button image through the sprites at fps per second, returning
 * to the first sprite after the last. If the "GameOverEarnCoins" panel is showing, the button
 * shows only the first sprite. Moving out stops all coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Ellavex;

public class BonusRoundButtonBlinker : MonoBehaviour 
{
    public Image theButtonImage;
    public Sprite [] sprites;
    public float fps = 3;

	public void panelDidMoveIn()
	{
		if(sprites.Length == 0)
			return;
		
		if(GameController.instance.interfacePanels.panelIsShowing("GameOverEarnCoins"))
		{
			theButtonImage.sprite = sprites[0];
		}
		else
		{
	        StartCoroutine (blinky());
		}
	}
	
	IEnumerator blinky()
	{
        int index = 0;
		
        while(true)
        {
            if (index >= sprites.Length)
            index = 0; // reset
			
            theButtonImage.sprite = sprites[index];
            index ++;
			
			// For example, fps 3 holds each sprite for about a third of a second.
			yield return new WaitForSeconds(1f/fps);
		}
	}
	
	public void panelDidMoveOut()
	{
		StopAllCoroutines();
	}
}
