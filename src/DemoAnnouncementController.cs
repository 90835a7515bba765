/*
 * Shows this announcement object only in demo builds: bootstrap hides it in other builds and
 * returns, while demo builds register the ON and OFF notifications to show or hide it and show it
 * straight away.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoAnnouncementController : MonoBehaviour {

    public LocalizedUIDemoText text;

    public void bootstrap()
    {
        
        if (!GameController.instance.isDemoBuild())
        {
            DemoOFF();
            return;
        }

        NotificationServer.instance.addObserver(gameObject, "DemoAnnouncementControllerON", DemoON);
        NotificationServer.instance.addObserver(gameObject, "DemoAnnouncementControllerOFF", DemoOFF);
        DemoON();
    }

    

    void updateText()
    {
        text.updateText();
    }    

    void DemoON()
    {
        MDebug.LogBlue("DemoAnnouncementControllerON recieved");
        gameObject.SetActive(true);
    }

    void DemoOFF()
    {
        MDebug.LogBlue("DemoAnnouncementControllerOFF recieved");
        gameObject.SetActive(false);
    }

    

}
