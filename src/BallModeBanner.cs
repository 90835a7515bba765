/*
 * Shows one of two button-and-label pairs depending on whether ball mode is on, refreshing when
 * its panel moves in and after each toggle. The toggles write the BallMode PlayerPrefs value as 1
 * or 0, then redraw from EconomyController.ballModeActive(). The display therefore shows whatever
 * that call reports, not the value just written.
 */
using UnityEngine;

public class BallModeBanner : MonoBehaviour
{
    public GameObject theBanner;
    public GameObject ballModeIsOffButton;
    public GameObject ballModeIsOffLabel;
    public GameObject ballModeIsOnButton;
    public GameObject ballModeIsOnLabel;
    
    public void panelWillMoveIn()
    {
        updateBallModeDisplay();
    }
    
    void updateBallModeDisplay()
    {
        bool ballModeOn = EconomyController.ballModeActive();
        MDebug.LogBlue("updateBallModeDisplay " + ballModeOn);
        if (ballModeOn == true)
        {
            ballModeIsOffButton.SetActive(false);
            ballModeIsOffLabel.SetActive(false);
            ballModeIsOnButton.SetActive(true);
            ballModeIsOnLabel.SetActive(true);
        }
        else
        {
            ballModeIsOffButton.SetActive(true);
            ballModeIsOffLabel.SetActive(true);
            ballModeIsOnButton.SetActive(false);
            ballModeIsOnLabel.SetActive(false);
        }

    }
    
    public void turnBallModeOnWasPressed()
    {
        MDebug.Log("BALLMODE ON");
        PlayerPrefs.SetInt("BallMode", 1);
        updateBallModeDisplay();
    }

    public void turnBallModeOffWasPressed()
    {
        MDebug.Log("BALLMODE OFF");
        PlayerPrefs.SetInt("BallMode", 0);
        updateBallModeDisplay();
    }

}
