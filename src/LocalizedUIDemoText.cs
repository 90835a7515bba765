/*
 * Shows a localized string in a UI Text, falling back to the device language when the lookup
 * returns null. For right-to-left layouts it reorders the wrapped lines after layout. The key is
 * normalized in the editor from "game title" to "GAME_TITLE", and lookups then lowercase it to
 * "game_title".
 */
using System;
using System.Text;
using ArabicSupport;

using UnityEngine;
using UnityEngine.UI;
public class LocalizedUIDemoText : MonoBehaviour
{
	private	Text				myText;
	public	string				key						= "game title";

	private void OnDrawGizmos()
	{
		key										= key.ToUpper();
		key										= key.Replace(" ", "_");
	}

	private void OnEnable ()
	{
		updateText();
	}
	
	
	public void updateText()
	{
		StopAllCoroutines();

		if (myText == null)
		{
			myText = this.GetComponent<Text>();
		}
		
		string myContent 							= LocalizationController.stringForKey(key);
		
		if (myContent == null)
		{
			myContent = LocalizationController.stringForKeyInLanguage(key, Application.systemLanguage);
			if (myContent == null)
			{
				myText.text = string.Empty;
			}
			else
			{
				myText.text = myContent;
			}
		}
		else
		{
			myText.text = myContent;
		}

		
		myText.font								= LocalizationController.currentFont();

		if (LocalizationController.layoutDirection() == LocalizedLanguageDirection.RightToLeft)
		{
			// The 0.1 s delay gives the text generator time to wrap the text. Lines are then taken
			// from the last to the first and joined with "\n": "ABCDEF" wrapped at index 3 becomes
			// "DEF\nABC". The slices come from myContent, not the text shown.
			AnimationHelper.playAfterDelay(this, 0.1f, delegate()
			{
				string temp = myContent;
				MDebug.Log("GENERATOR1: " + myText.cachedTextGenerator.lineCount);
				int prevIdx = temp.Length;

				StringBuilder sb = new StringBuilder();
				
				for (int i = myText.cachedTextGenerator.lineCount - 1; i >= 0; --i)
				{
					int startIdx = myText.cachedTextGenerator.lines[i].startCharIdx;
					MDebug.Log("GENERATOR1: " + temp.Substring(startIdx, (prevIdx - startIdx)));
					sb.Append(temp.Substring(startIdx, prevIdx - startIdx));
					if (i > 0)
					{
						sb.Append("\n");
					}
					prevIdx = startIdx;
				} 
				
				MDebug.Log("GENERATOR1: " + sb.ToString());
				
				myText.text = sb.ToString();
			});
		}
	}

}
