/*
 * Offers one character for purchase: on move-in it picks a head (the try character, a locked but
 * purchasable current character, or a random offerable one), loads it into the scene's
 * HeadDisplayRenderer and fills the image, price and title. The pick is kept until the game-over
 * notification resets firstrun, so later move-ins redisplay the same head. Move-in is cancelled
 * when there is no internet, no selection controller, a daily mission is running, or nothing is
 * left to offer. Purchasing goes through the selection controller and can explode bonus coins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ellavex;

public class CharacterPurchasePanel : MonoBehaviour 
{
	public RawImage displayImage;
	public Text priceLabel;
	public Text titleLabel;
	public bool useTryCharacter;
	public bool giveBonusCoins;

	protected HeadDisplayRenderer theHeadDisplay;
	bool firstrun = true;
	public void Start()
	{
		NotificationServer.instance.addObserver(gameObject, "GameOverNotification", gameOverNotification);
	}
	
	public void gameOverNotification(object note)
	{
		resetPanel();
	}

	public void panelWillMoveIn()
	{
		//Check for internet
		if(!GameController.instance.internetIsAvailable)
		{
			PanelMover mover = GetComponent<PanelMover>();
			mover.cancelMoveIn();
			MDebug.Log("nope4");
			return;
		}
		MDebug.Log("blep");
		if(firstrun)
		{
			MDebug.Log("bloop");
			//Choose a head to display
			theHeadDisplay = GameObject.FindObjectOfType<HeadDisplayRenderer>();

			if(!chooseHeadToOffer(theHeadDisplay))
			{
				return;
			}
		}
		// Reached only after a successful pick, so a failed pick is tried again on the next
		// move-in.
		firstrun = false;



		loadCharacterImage(theHeadDisplay);
	}

	public void resetPanel()
	{
		firstrun = true;
	}

	public void purchaseCharacter()
	{
		CharacterSelectionController theController = GameObject.FindObjectOfType<CharacterSelectionController>();

		// The completion delegate explodes coins only when giveBonusCoins is set, using the count
		// from the "bonus coins count" environment key.
		theController.purchaseFromUnlockBanner(theHeadDisplay.displayedHeadID, delegate { 
			if(giveBonusCoins)
			{
				int bonusAmount = EnvironmentController.intForKey("bonus coins count");

				BonusCoinExploder coinExploder = GameObject.FindObjectOfType<BonusCoinExploder>();
				if(coinExploder != null)
				{
					coinExploder.explodeCoins(bonusAmount);
				}
			}
		}, null);

	}
	public virtual void loadCharacterImage(HeadDisplayRenderer headRenderer)
	{
		if(headRenderer == null)
			return;
		displayImage.texture = headRenderer.headSpinTexture;
		priceLabel.text = EconomyController.priceStringForItem(headRenderer.displayedHeadID);
		titleLabel.text = LocalizationController.stringForKey(headRenderer.displayedHeadID);

	}

	public bool chooseHeadToOffer(HeadDisplayRenderer headRenderer)
	{
		CharacterSelectionController theController = GameObject.FindObjectOfType<CharacterSelectionController>();

		if(theController == null)
		{
			MDebug.LogRed("Cannot find a CharacterSelectionController");

			PanelMover mover = GetComponent<PanelMover>();
			mover.cancelMoveIn();
			MDebug.Log("nope1");
			return false;
		}
	
		if(useTryCharacter)
		{
			//hijack ad panel
			string theTryHeadID = EconomyController.playerStringForKey("currentTryCharacterKey", null);
			// The stored try character's slot is loaded directly, with no unlocked or purchasable
			// check on this path.
			CarouselItemSlot slot = theController.slotForID(theTryHeadID);
		
			headRenderer.activateHead(true);
			headRenderer.loadupHead(slot.itemIdKey);
			MDebug.Log("yep1");
			return true;
		}
		else
		{
			// A locked current character is offered first if its settings allow purchase;
			// otherwise control falls through to the random offer.
			if(!EconomyController.itemIsUnlocked(GameController.instance.currentCharacterKey))
			{
				if(GameController.instance.currentCharacterKey != null)
				{
					if(SpecialCharacterController.instance.characterSettings[GameController.instance.currentCharacterKey].canBePurchased())
					{
						headRenderer.activateHead(true);
						headRenderer.loadupHead(GameController.instance.currentCharacterKey);
						MDebug.Log("yep2");
					
						return true;
					}
				}
				MDebug.Log("nope3");
			}

			// During a daily mission no random offer is made, and the move-in is cancelled
			// here.
			if(DailyMissionController.instance.currentDailyMission != null)
			{
				PanelMover mover = GetComponent<PanelMover>();
				mover.cancelMoveIn();
				return false;
			}

			List<CharacterMeta> theHeads = theController.allCharactersToOffer();
			
			if(theHeads.Count == 0)
			{
				MDebug.LogRed("There are no heads left to buy");
				
				PanelMover mover = GetComponent<PanelMover>();
				mover.cancelMoveIn();
				MDebug.Log("nope2");
				return false;
			}
	
			// Any one of the offerable characters may be chosen.
			CharacterMeta theCharacter = theHeads.randomElement();
		
			headRenderer.activateHead(true);
			headRenderer.loadupHead(theCharacter.characterID);
			MDebug.Log("yep3");
			return true;
		}
	}
}
