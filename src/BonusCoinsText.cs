/*
 * When the panel moves in, fills the localized bonus text by replacing its "<1>" placeholder with
 * the configured bonus coin count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusCoinsText : MonoBehaviour 
{
    public Text bonusLabel;
    public string bonusKey = "BONUS COINS";

	public void panelWillMoveIn () 
    {
        string bonusFormat = LocalizationController.stringForKey(bonusKey);
        int bonus = EnvironmentController.intForKey("bonus coins count");
        bonusLabel.text = bonusFormat.Replace("<1>", bonus.ToString());
	}
}
