/*
 * Shows a localized string, or "NOT FOUND: " plus the key, in the attached UI Text with the
 * interface font. It turns the gold markers into rich-text colour tags and, for right-to-left
 * layouts, reverses the wrapped line order after a short delay. Keys are kept uppercase with
 * underscores, and the lookup lowercases them.
 */
using System;
using System.Text;
using ArabicSupport;

using UnityEngine;
using UnityEngine.UI;

public class LocalizedUIText : MonoBehaviour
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
	
	public void UpdateWithKey(string key)
	{
		this.key								= key.ToUpper();
		this.key								= this.key.Replace(" ", "_");
		
		// An inactive object is refreshed later by OnEnable with the new key, so the text update
		// is skipped here.
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		
		updateText();
		
		
	}
	
	private void updateText()
	{
		StopAllCoroutines();

		if (myText == null)
		{
			myText = this.GetComponent<Text>();
		}
		
		string myContent 							= LocalizationController.stringForKey(key);
		
		if (string.IsNullOrEmpty(myContent))
		{
			myText.text = "NOT FOUND: " + key;
		}
		else
		{
			myText.text = myContent;
		}

		myText.font								= LocalizationController.currentFont();

		if (LocalizationController.layoutDirection() == LocalizedLanguageDirection.RightToLeft)
		{
			// Reads the displayed text, so the colour tags from below are included when the lines
			// are reordered.
			AnimationHelper.playAfterDelay(this, 0.1f, delegate()
			{
				string temp = myText.text;

				int prevIdx		= temp.Length;
				StringBuilder sb	= new StringBuilder();
				
				for (int i = myText.cachedTextGenerator.lineCount - 1; i >= 0; --i)
				{
					int startIdx = myText.cachedTextGenerator.lines[i].startCharIdx;

					sb.Append(temp.Substring(startIdx, prevIdx - startIdx));

					if (i > 0)
					{
						sb.Append("\n");
					}

					prevIdx = startIdx;
				} 
				
				myText.text = sb.ToString();
			});
		}

		// Runs immediately, before the delayed reordering, which then reorders the text
		// with the colour tags already applied.
		string col = ColorUtility.ToHtmlStringRGBA(GameController.goldUIElementColor);

		// The colour is written as RGBA hex, so "<color=#" plus the eight hex digits forms a Unity
		// rich-text tag.
		myText.text = myText.text.Replace("<goldopen>", "<color=#" + col + ">");
		myText.text = myText.text.Replace("<goldclose>", "</color>");
	}

}
