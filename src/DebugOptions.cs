/*
 * Shows or hides the debug option objects as a group and keeps the god-mode indicator in step with
 * the ToggleGodModeUI notification, hiding the indicator again each time the component is enabled.
 */
using UnityEngine;

public class DebugOptions : MonoBehaviour {

    public GameObject[] debugOptions;
    public GameObject godModeIndicator;

    void OnEnable() {
        godModeIndicator.gameObject.SetActive(false);
        NotificationServer.instance.addObserver(gameObject, "ToggleGodModeUI", toggleGodModeUi);
    }

    public void activateDebugOptions() {
        for (int i = 0; i < debugOptions.Length; i++) {
            debugOptions[i].SetActive(true);
        }
    }

    public void deactivateDebugOptions() {
        for (int i = 0; i < debugOptions.Length; i++) {
            debugOptions[i].SetActive(false);
        }
    }

    void toggleGodModeUi(object note) {
        // The payload must be a boxed bool, which is what DebugSettings.godMode posts.
        bool active = (bool)note;
        godModeIndicator.gameObject.SetActive(active);
    }
}
