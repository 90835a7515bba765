using UnityEngine;
using System.Collections;
using InControl;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Add this script to a UI inventory panel (or any hierarchy of buttons)
/// to make the default button in that list be automatically selected
/// when the UI is opened. This prevents having to move the mouse in
/// order for UI buttons to functions.
/// </summary>
public class ControllerDefaultSelectUI : MonoBehaviour
{
	public UnityEngine.UI.Selectable DefaultSelectedGameObject;
	public bool FallBackToCloseButton = false;

	bool applicationIsQuitting = false;
	UnityEngine.UI.Selectable lastSelectedGameObject;

	private static readonly Color32 ButtonHightlightColorMouse = new Color32(255, 255, 255, 255);
	private static readonly Color32 ButtonHightlightColorController = new Color32(255, 135, 238, 255);
	private UnityEngine.UI.Button[] allChildButtons;
 	private int allChildButtonsCount;
	private Coroutine updateCoroutine;

    /// <summary>
    /// Caches every Button under this panel, inactive ones included, once on first enable, so
    /// buttons added to the hierarchy later never get their highlight colour updated.
    /// </summary>
    private void OnEnable()
    {
		if (allChildButtons == null)
		{
			allChildButtons = GetComponentsInChildren<UnityEngine.UI.Button>(true);
			allChildButtonsCount = allChildButtons.Length;
		}

		// Colours are set for the current input type before subscribing, since the event fires
		// only when the type changes and may not fire while this panel is open.
		ChangeHighlightedColors(ControllerSupportManager.instance.LastInputType);
		ControllerSupportManager.instance.InputTypeChanged += ChangeHighlightedColors;

    	// Clear the selected object so we don't see the default button selected
		EventSystem.current.SetSelectedGameObject(null);

		updateCoroutine = StartCoroutine(UpdateCoroutine());
    }

    private void OnDisable()
    {
		// During quit the singleton may already be destroyed, so unsubscribing is skipped rather
		// than touching a dead instance.
		if (!applicationIsQuitting && ControllerSupportManager.instance != null)
		{
			ControllerSupportManager.instance.InputTypeChanged -= ChangeHighlightedColors;
		}
		if (updateCoroutine != null)
		{
			StopCoroutine(updateCoroutine);
			updateCoroutine = null;
		}
    }

	private void OnApplicationQuit()
	{
		applicationIsQuitting = true;
	}

	IEnumerator UpdateCoroutine()
	{
		yield return null; // Since we can't reliably determine if this panel was just opened in our current frame,
							// we delay the first update until our next frame

		while (true)
		{
			CheckIfNeedToSelect();
			yield return null;
		}
	}

	/// <summary>
	/// Runs every frame while the panel is enabled, so selection is restored as soon as input
	/// switches from mouse or touch to keyboard or controller.
	/// </summary>
	void CheckIfNeedToSelect()
	{
		var eventSystem = EventSystem.current;
		if (ControllerSupportManager.instance.LastInputType == ControllerSupportManager.InputType.MouseOrTouch)
		{
			// When mouse/touch is the last input, we don't want anything to be selected because it makes
			//  Button highlight/selection get "stuck" and hardly visible when you control with mouse/touch
			//  but then press a keyboard/controller button

			if (eventSystem.currentSelectedGameObject != null)
			{
				eventSystem.SetSelectedGameObject(null);
			}

			return;
		}

		// An inactive selected object counts as no selection, so focus moves back into this panel
		// when the previously focused button is hidden.
		if (eventSystem.currentSelectedGameObject == null || !eventSystem.currentSelectedGameObject.activeInHierarchy)
		{
			// If the lastSelectedGameObject is null or inactive, we want to default to selecting our
			//  DefaultSelectedGameObject. If that's not an option, then see if we have a "close" button (In
			//  your UIPauseMenu panel prefab it should have a button with GameObject name of "CloseButton" --
			//  use the game's normal "close" button visible at the top of your panel rather than something you
			//  made as a close button for the currenty panel only)
			if (lastSelectedGameObject == null || !lastSelectedGameObject.gameObject.activeInHierarchy)
			{
				// DefaultSelectedGameObject must be assigned; a null value throws here on the
				// first keyboard or controller frame with nothing selected.
				if (DefaultSelectedGameObject.gameObject.activeInHierarchy)
				{
					DefaultSelectedGameObject.Select();
					lastSelectedGameObject = DefaultSelectedGameObject;
				}
				else if (FallBackToCloseButton)
				{
					// GameObject.Find searches the whole scene and returns active objects only, so
					// any active "CloseButton" may be chosen, not just one under this panel.
					GameObject closeButton = GameObject.Find("CloseButton");
					if (closeButton != null && closeButton.activeInHierarchy)
					{
						Button button = closeButton.GetComponent<Button>();
						if (button != null)
						{
							button.Select();
							lastSelectedGameObject = button;
						}
					}
				}
			}
			else  // We have a lastSelectedGameObject that's active, so use it
			{
				lastSelectedGameObject.Select();
			}
		}
		else
		{
			// Save our last selected GameObject so we can select it when re-opening the panel
			lastSelectedGameObject = eventSystem.currentSelectedGameObject.GetComponent<Selectable>();
		}
	}

	/// <summary>
	/// Highlight colour is white for mouse or touch and pink for keyboard or controller; the colors
	/// struct is copied, edited and assigned back because ColorBlock is a value type.
	/// </summary>
	private void ChangeHighlightedColors(ControllerSupportManager.InputType inputType)
	{
		var highlightColor = inputType == ControllerSupportManager.InputType.MouseOrTouch ?
			ButtonHightlightColorMouse : ButtonHightlightColorController;

		for (int i = 0; i < allChildButtonsCount; i++)
		{
			UnityEngine.UI.Button child = allChildButtons[i];

			var colors = child.colors;

			colors.highlightedColor = highlightColor;

			child.colors = colors;
		}
	}
}
