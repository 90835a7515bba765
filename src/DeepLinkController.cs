/*
 * Checks stored preferences for a deep-link string at bootstrap and each time the app resumes from
 * pause. It extracts a code from that string and hands it to the scene's CodeRedeemController,
 * then deletes both keys.
 */
using UnityEngine;

public class DeepLinkController : MonoBehaviour {

	public void bootstrap()
	{
		MDebug.Log ("[DEEPLINK] Booting");
		getURI ();
	}

	void OnApplicationPause (bool paused) 
	{	
		MDebug.Log("[DEEPLINK] Application Paused: " + paused) ;

		if(paused == false)
		{
			getURI ();
		}
	}

	private bool getURI()
	{
        MDebug.Log("[DEEPLINK] check for URL: " + PlayerPrefs.HasKey("url"));
        MDebug.Log("[DEEPLINK] check for Mighty URL: " + PlayerPrefs.HasKey("mightyurl"));

        // When both keys exist, the mightyurl value is used.
        if (PlayerPrefs.HasKey ("url") || PlayerPrefs.HasKey("mightyurl")){
			string theData = PlayerPrefs.GetString ("url");

            //Check if mighty exists and use it instead
            if(PlayerPrefs.HasKey("mightyurl"))
            {
                theData = PlayerPrefs.GetString("mightyurl");
            }

			MDebug.Log("[DEEPLINK]: Passed data: " + theData) ;

			// The code is the text between the first and second '=', so "a=b=c" yields "b".
			string[] splitWithParts = theData.Split('='); 

			// With no '=', the method returns before the keys are deleted, so the same string is
			// read again on the next resume.
			if(splitWithParts.Length < 2)
			{
				MDebug.Log("[DEEPLINK]: Failed to string split, you should have an = in your url before your guid.") ;
				return false;
			}

			string guid = splitWithParts[1];

			MDebug.Log ("[DEEPLINK]: GUID extracted: " + guid);

			CodeRedeemController codeRedeemer = GameObject.FindObjectOfType<CodeRedeemController>();

			if(codeRedeemer != null)
			{
				codeRedeemer.redeemCustomerSupportCode(guid);
			}
			else 
			{
				MDebug.Log ("[DEEPLINK]: ERROR: Cannot find CodeRedeemController");
			}

            // Delete this key so we dont try to use it again
            PlayerPrefs.DeleteKey("url");
            PlayerPrefs.DeleteKey("mightyurl");
			PlayerPrefs.Save();

			return true;
		}else {
			MDebug.Log("[DEEPLINK] No URL present.");
		}

		return false;
	}
}
