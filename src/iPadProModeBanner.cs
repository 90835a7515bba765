/*
 * Shows a banner for switching a pro mode on and off on large-screen devices and hides it
 * elsewhere. The on or off button and label pair is chosen from EconomyController.proModeActive().
 * The buttons write the ProMode pref, post a change notification and refresh the pair.
 */
using UnityEngine;


public class iPadProModeBanner : MonoBehaviour {



	public GameObject theBanner;
	
	public GameObject proModeIsOffButton;
	public GameObject proModeIsOffLabel;
	
	public GameObject proModeIsOnButton;
	public GameObject proModeIsOnLabel;
	


	public static bool isIPadPro(){
		MDebug.Log("CHECKING IF IPAD PRO");
	
		// The macOS editor and player return true before any screen check.
		if(Application.platform == RuntimePlatform.OSXEditor){
				MDebug.Log("TRUE:  RuntimePlatform.OSXEditor");
			return true;
		}
	
		if(Application.platform == RuntimePlatform.OSXPlayer){			
				MDebug.Log("TRUE:  RuntimePlatform.OSXPlayer");
			return true;
		}
	
	
		if(Application.platform != RuntimePlatform.IPhonePlayer){
			MDebug.Log("FALSE:  != RuntimePlatform.IPhonePlayer");
			return false;
		}
	

		// Uses the longer screen side so orientation doesn't matter: 2732 by 2048 gives 2732 and
		// returns true, while 2048 by 1536 gives 2048, below 2200, and returns false.
		float longest = Screen.width;
		MDebug.Log("LONGEST = "+longest);
	
		if(longest < Screen.height){
			longest = Screen.height;
		}
	
		MDebug.Log("LONGEST = "+longest);

		if(longest < 2200){
			MDebug.Log("FALSE: longest < 2200");
			return false;
		}
	
		MDebug.Log("TRUE: NOTHING LEFT TO CHECK FUCK IT");		
		return true;
	}







	public void panelWillMoveIn(){
	
		if(!isIPadPro()){
			// Nothing in this class reactivates the banner once hidden here.
			theBanner.SetActive(false);
			return;
		}

		updateProModeDisplay();
	}




	void updateProModeDisplay(){
		if(EconomyController.proModeActive()){		
			proModeIsOffButton.SetActive(false);
			proModeIsOffLabel.SetActive(false);
			proModeIsOnButton.SetActive(true);
			proModeIsOnLabel.SetActive(true);
		}else{
			proModeIsOffButton.SetActive(true);
			proModeIsOffLabel.SetActive(true);
			proModeIsOnButton.SetActive(false);
			proModeIsOnLabel.SetActive(false);
		}
	}






	public void turnProModeOnWasPressed(){
		MDebug.Log("PROMODE ON");
	
		PlayerPrefs.SetInt("ProMode", 1);
		NotificationServer.instance.postNotification("ProModePreferencesDidChangeNotification");

		updateProModeDisplay();
	}
	public void turnProModeOffWasPressed(){
		MDebug.Log("PROMODE OFF");
	
      	PlayerPrefs.SetInt("ProMode", 0);
		NotificationServer.instance.postNotification("ProModePreferencesDidChangeNotification");
		updateProModeDisplay();

	}

}
