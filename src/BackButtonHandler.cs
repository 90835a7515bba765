/*
 * Handles the Escape key on release. During gameplay it toggles pause through the menu controller.
 * Otherwise it first tries to trigger an on-screen BackButton and, failing that, quits the
 * application if the FitoutPlay panel is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class BackButtonHandler : MonoBehaviour 
{
    PanelHelper panels;
    MenuController menus;
   
    void Update()
    {
        if (panels == null)
        {
            panels = this.GetComponent<PanelHelper>();
        }

        if (Input.GetKeyUp(KeyCode.Escape) == true)
        {
            if (GameController.instance.isInGameMode() == true)
            {
                if (GameController.instance.gameIsPaused == true)
                {
                    GameController.instance.menuController.unpauseGame();
                }
                else
                {
                    GameController.instance.menuController.pauseGame();
                }
                return;
            }
            
            if (backButtonInUI() == true)
            {
                return;
            }
            
            if (backFromFitout() == true)
            {
                return;
            }
        }
    }
    
    public bool backButtonInUI()
    {
        BackButton[] backButtons = GameObject.FindObjectsOfType<BackButton>();
        if (backButtons.Length == 0)
        {
            return false;
        }
        
        // Sends a submit event to the first BackButton found. If that object has no submit handler
        // itself, the event is resent to its child Button, whose submit handling performs the
        // click. Returns whether either object handled it.
        bool handled = ExecuteEvents.Execute(backButtons[0].gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        if (handled == false)
        {
            Button button = backButtons[0].GetComponentInChildren<Button>();
            if (button != null)
            {
                handled = ExecuteEvents.Execute(button.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            }
        }
        return handled;
        
    }

    public bool backFromFitout()
    {
        // Quitting happens only from the FitoutPlay panel; anywhere else Escape does nothing
        // further.
        if (panels.panelIsShowing("FitoutPlay") == false)
        {
            return false;
        }

        MDebug.Log("FITOUT! EXIT");
        Application.Quit();
        return true;
    }
}
