/*
 * Shows the WhatsNewPanel once per major version. bootstrap must run first so the fitout-complete
 * and game-load notifications reach OnFitoutScreen. That check is skipped during the tutorial,
 * compares the stored last-shown version with the current one, and records the current version
 * once the panel is shown.
 */
using UnityEngine;

public class WhatsNewController : MonoBehaviour
{
    //Whatsnew shows when asked via config release version
    public WhatsNewController()
    {

    }

    public void bootstrap()
    { 
        MDebug.Log ("WhatsNewController starting up...");

        NotificationServer.instance.addObserver (this.gameObject, "ShowFitoutDidCompleteNotification", OnFitoutScreen);
        NotificationServer.instance.addObserver (this.gameObject, "GameShouldLoadNotification", OnFitoutScreen);
    }

    void OnFitoutScreen()
    {
        if (GameController.instance.shouldShowTutorial()) 
        { 
            return;
        }

        string lastVersion = EconomyController.playerStringForKey("lastWhatsNewVersion");
        bool shouldShow = true;
        string currentVersionString = ConfigurationController.majorVersion();

        MDebug.LogPurple("Current version: " + currentVersionString);

        // A null value means the panel was never shown. A stored value that fails to parse stays
        // 0, so the panel shows. For example, stored "2.3" against current "2.4" shows it, and
        // stored "2.4" does not.
        if (lastVersion != null)
        {
            decimal lastVersionFloat = 0.0m;

            decimal.TryParse(lastVersion, out lastVersionFloat);
            decimal currentVersionFloat = decimal.Parse(currentVersionString);

            if(lastVersionFloat >= currentVersionFloat)
            {
                shouldShow = false;
            }
        }

        if(shouldShow)
        {
            // The version is stored only when the delayed callback runs, a second later, just
            // before the panel opens and the economy state is saved.
            AnimationHelper.playAfterDelay(this, 1.0f, delegate() {

                EconomyController.setPlayerStringForKey("lastWhatsNewVersion", currentVersionString);
                GameController.instance.showPanelWithName("WhatsNewPanel", 0.1f);
                EconomyController.instance.saveLocalEconomicState();
            });
        }
    }

}
