/*
 * Redeems a support code by posting it to a configured endpoint, together with an exported save
 * when the economy state exists, and turns the JSON reply into unlocked items, coins, tickets and
 * an ad-free flag. redeemCustomerSupportCode is the entry point: it shows a loading panel and
 * stores the code. tryRedeemCode then builds the form and starts the waitForResponse coroutine,
 * which calls handleServerResponse or handleServerError. The lastCode and firstTry fields let one
 * delayed retry run with the same code when the reply carries an errorMessage.
 */
using UnityEngine;
using System.Collections.Generic ;
using Ellavex ;
using System.Collections;
using System ;

public class CodeRedeemController : MonoBehaviour {

	public string customerSupportURL = "https://redeem-api.example/prod/redeem";

	private string lastCode = string.Empty;
	private bool firstTry = true;

	public void redeemCustomerSupportCode(string theCode)
	{
		// Resetting here gives each new redemption its own single retry, however the previous code
		// ended.
		firstTry = true ;
		// Show loading panel
		GameController.instance.showPanelWithName("darkDrop");
		// Store in case we retry
		lastCode = theCode;

        tryRedeemCode(theCode);
	}

	private void tryRedeemCode(string theCode)
	{
		
		// An empty code shows the error panel, and no request is sent.
		if(theCode == string.Empty)
		{
			GameController.instance.menuController.showRedeemErrorPanel(0f);
			return;
		}

		WWWForm form = new WWWForm();

		form.AddField("supportid", theCode);

		if(EconomyController.instance != null && EconomyController.instance.stateHolder != null)
		{
			// The save is sent only when both the economy controller and its state holder exist;
			// otherwise the form carries just the code.
			string save = EconomyController.instance.stateHolder.exportSaveToDiskVersion2();
            form.AddField("gamestate", save);
		}

        Debug.Log("[REDEEM]: Sending request to: " + customerSupportURL);

        WWW www = new WWW(customerSupportURL, form ); 
		
		StartCoroutine(
			waitForResponse( 
				www,
				handleServerResponse,
				handleServerError
			)
		);
	}

	private void handleServerResponse(WWW theWWW)
	{
        MDebug.Log("[REDEEM]: Got respons from the server: " +  theWWW.text);
		// The reply is read as a JSON object. Message "success" grants rewards and "claimed" shows
		// the already-claimed panel; any other reply falls through to the retry check below.
		Dictionary<string , object> result = GenericsJSONParser.JsonDecode(theWWW.text) as Dictionary<string , object>;

		if(result.ContainsKey("message"))
		{
			if(SystemHelper.stringsMatch(result["message"] as string, "success" ))
			{
				MDebug.LogPink("DUMP: " + GenericsJSONParser.JsonEncode(result));

				if(result.ContainsKey("data") == false)
				{
					GameController.instance.menuController.showRedeemErrorPanel(0f);
					return;
				}

				List<object> dataResult = result["data"] as List<object>;

				MDebug.LogYellow("LIST: " + dataResult.Count);

				List<string> allCharacters = new List<string>();
				int coins = 0;
				int tickets = 0;

				// Rewards from all rows are summed before anything is granted, so rows with 50 and
				// 25 coins give one wallet increment of 75.
				for(int i = 0 ; i < dataResult.Count ; i ++)
				{
					Dictionary<string , object> row = dataResult[i] as Dictionary<string , object>;

                    if (row.ContainsKey("characters"))
                    {
                        List<object> characterList = row["characters"] as List<object>;
                        
						for(int e = 0 ; e < characterList.Count ; e ++)
						{
                            allCharacters.Add(characterList[e] as string);
                        }
                    }

                    if(row.ContainsKey("coins"))
                    {
                        // The value goes through ToString first, so it is parsed from its text
                        // whatever type the decoder produced.
                        coins += row["coins"].ToString().parseInt();
                    }

                    if(row.ContainsKey("tickets"))
                    {
                        tickets += (row["tickets"].ToString().parseInt());
                    }

                    if(row.ContainsKey("adfree"))
                    {
                        // Only a value of exactly 1 sets the ad-free flag; any other value leaves
                        // it unchanged.
                        if(row["adfree"].ToString().parseInt() == 1)
                        {
                            EconomyController.setPlayerStringForKey("playerHasPurchasedItem", "YES"); //Remove Ads
                        }
                    }
				}

				// Characters, coins and tickets are granted in this order, and only then is the
				// success panel shown.
				redeemItems(allCharacters);
                redeemCoins(coins);
                redeemTickets(tickets);
                
                GameController.instance.menuController.showRedeemSuccessPanel(0f);
                return;
            }
			else if(SystemHelper.stringsMatch(result["message"] as string, "claimed" ))
			{
				GameController.instance.menuController.showRedeemAlreadyClaimedPanel(0f);
				return;
			}
		}

		// A reply with errorMessage is retried once, through playAfterDelay, using the stored
		// code. A second such reply, or a reply with neither a recognized message nor
		// errorMessage, shows the error panel.
		if(result.ContainsKey("errorMessage") && firstTry)
		{
			firstTry = false;

			AnimationHelper.playAfterDelay(this , 1 , ()=>{
				tryRedeemCode(lastCode);
			});
		}
		else 
			GameController.instance.menuController.showRedeemErrorPanel(0f);
	}

	// CHARACTERS
	private void redeemItems(List<string> items)
	{
		for(int i = 0 ; i < items.Count ; i ++) 
		{
			MDebug.LogBlue("REDEEM: " + items[i]);
			EconomyController.unlockItem(items[i]);
		}
	}

	// COINS
	private void redeemCoins(int coins)
	{
		MDebug.LogBlue("REDEEM COINS: " + coins);
		EconomyController.incrementWallet(coins);
	}

	// TICKETS
	private void redeemTickets(int tickets)
	{
		MDebug.LogBlue("REDEEM TICKETS: " + tickets);
        EconomyController.incrementGoldenTickets(tickets, "restored");
	}

	private void handleServerError(WWW theWWW)
	{
        Debug.Log("[REDEEM]: Got error from the server: " + theWWW.error);

        GameController.instance.menuController.showRedeemErrorPanel(0f);
	}

	// WAIT AND NOTIFY
	private IEnumerator waitForResponse( WWW www, Action<WWW> onSuccess, Action<WWW> onFailure )
	{
        Debug.Log("[REDEEM]: Sending request...");

		// The request is polled every 0.5 seconds with a 30-second budget, so there are at most 60
		// waits before giving up.
		float timeout = 30 ;
		float delta = 0.5f ;
		
		while (timeout > 0 && !www.isDone)
		{
			yield return new WaitForSeconds(delta) ;
			
			timeout -= delta ;
			
			MDebug.Log ("TIMEOUT: " + timeout);
		}
		
		// A request still running when the budget runs out is treated as a failure, the same as
		// one that returned an error string.
		if (!www.isDone || !string.IsNullOrEmpty(www.error)) 
		{
			onFailure (www);
		} 
		else 
		{
			onSuccess (www);
		}
	}
}
