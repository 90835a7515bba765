/*
 * Lets the controller's Submit action click the first child Button, but only between
 * panelWillMoveIn and panelWillMoveOut and while the button is interactable.
 */
using UnityEngine;

using InControl;
using UnityEngine.UI;

public class SimpleSubmitButton : MonoBehaviour {

    bool canSubmit;

    Button _button;
    Button button
    {
        get
        {
            // The button is found on first use and cached after that.
            return _button ?? (_button = GetComponentInChildren<Button>());
        }
    }

    void panelWillMoveIn()
    {
        canSubmit = true;
	}

    void panelWillMoveOut()
    {
        canSubmit = false;
	}

    void Update()
    {
		if (canSubmit && button.interactable && SingletonMono<ControllerSupportManager>.instance.PlayerActions.UISubmit.WasPressed)
        {
			button.onClick.Invoke();
        }
    }
}
