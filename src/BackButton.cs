/*
 * Clicks the first Button found under this object when it is interactable and the controller's UI
 * cancel action was pressed; the lookup is cached once found.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class BackButton : MonoBehaviour
{
    Button _button;
    Button button
    {
        get
        {
            _button = _button ?? GetComponentInChildren<Button>();
            return _button;
        }
    }

    void Update()
    {
        if (button.interactable == true && SingletonMono<ControllerSupportManager>.instance.PlayerActions.UICancel.WasPressed == true)
        {
            button.onClick.Invoke();
        }
    }
}
