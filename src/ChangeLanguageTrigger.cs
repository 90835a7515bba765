/*
 * A clickable language option: in the editor it renames itself and sets its child LanguageUIText
 * to its language, and on click it requests that language and hides the language menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangeLanguageTrigger : MonoBehaviour, IPointerClickHandler
{
	public SystemLanguage language;

	void OnDrawGizmos()
	{
		if(Application.isPlaying)
			return;

		//give nice name
		name = language.ToString();
		LanguageUIText lang = GetComponentInChildren<LanguageUIText>();

		if(lang != null)
			lang.language = language;
	}

	public void OnPointerClick(PointerEventData eventData) 
	{
		LocalizationController.instance.userRequestLanguageChange(language);

		GameController.instance.menuController.hideLanguages();
	}
}
