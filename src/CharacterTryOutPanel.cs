/*
 * Purchase panel variant whose button passes the displayed head to the menu controller to try it
 * out, and whose image setup leaves the price label untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterTryOutPanel : CharacterPurchasePanel 
{
	public MenuController menuController;

	public void tryCharacter()
	{
		menuController.tryCharacterWasPressed(theHeadDisplay.displayedHeadID);
	}
	public override void loadCharacterImage(HeadDisplayRenderer headRenderer)
	{
		if(headRenderer == null)
			return;
		displayImage.texture = headRenderer.headSpinTexture;
		titleLabel.text = LocalizationController.stringForKey(headRenderer.displayedHeadID);
		
	}
}
