/*
 * When the panel moves in, shows the last XP amount from the scene's BonusCoinExploder, which is
 * looked up once and cached.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class BonusXPDisplayAmount : MonoBehaviour {
	public Text amount;
	BonusCoinExploder exploder;

	public void panelWillMoveIn()
	{
		if(exploder == null)
			exploder = FindObjectOfType<BonusCoinExploder>();

		amount.text = exploder.lastXPAmount.ToString();
	}
}
