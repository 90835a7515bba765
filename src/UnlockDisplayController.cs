/*
 * Shows a newly won character on its own camera and records the unlock. bootstrap caches the
 * character selector and the character metadata and subscribes to three unlock notifications. Each
 * handler picks an item ID, calls tryUnlock to unlock the item (or, when it is already owned, to
 * schedule a duplicate banner and an XP award), then calls show to mount the pooled model and
 * bring up the result panels. The handlers rely on the cached references, so bootstrap must run
 * before any of these notifications arrive. hide turns the display off, and the button handlers
 * leave it for the detail screen, gameplay or another prize.
 */
using Ellavex;
using System;
using UnityEngine;

public class UnlockDisplayController : MonoBehaviour
{
	public Camera unlockedCamera;

	public Transform mountPoint;

	public BackgroundTileAnimator background;

	/// <summary>
	/// Cached in bootstrap and used to pick prize characters.
	/// </summary>
	private SpecialCharacterController characterMeta;

	/// <summary>
	/// Cached in bootstrap; its unlocked count steers which prize is picked, and its light rig key
	/// is sent when the display is shown.
	/// </summary>
	private CharacterSelectionController characterSelector;

	public SoundEventType newCharacterUnlockSound;

	public SoundEventType sameCharacterUnlockSound;

	public SoundEventType characterPackUnlockSound;

	public string currentItemID;

	/// <summary>
	/// Set by tryUnlock; the private isDuplicate below holds tryUnlock's return value, and show
	/// reads that one.
	/// </summary>
	public bool currentIsDuplicate;

	private bool isDuplicate;

	public void Start()
	{
		// The display starts switched off and appears only when show is called.
		this.hide();
	}

	public void bootstrap()
	{
		// Each lookup runs only while its field is still null, so later bootstrap calls reuse the
		// cached references.
		if (this.characterSelector == null)
		{
			this.characterSelector = UnityEngine.Object.FindObjectOfType<CharacterSelectionController>();
		}
		if (this.characterMeta == null)
		{
			this.characterMeta = SpecialCharacterController.instance;
		}
		MDebug.LogPurple("HELLO!", this);
		NotificationServer.instance.addObserver(base.gameObject, "CharacterShouldUnlockNotification", new Action<object>(this.unlockCharacterNotification));
		NotificationServer.instance.addObserver(base.gameObject, "SecretCharacterShouldUnlockNotification", new Action<object>(this.unlockSecretCharacterNotification));
		NotificationServer.instance.addObserver(base.gameObject, "NewCharacterShouldUnlockNotification", new Action<object>(this.unlockNewCharacterNotification));
	}

	private void unlockCharacterNotification(object note)
	{
		// Picks and shows a prize-machine character, then announces that an item was unlocked.
		this.unlockItem();
		NotificationServer.instance.postNotification("ItemWasUnlockedNotification", null);
	}

	private int xpAmountForItem(string itemID)
	{
		// Every item ID gets the same configured "xp value for duplicate" amount.
		return EnvironmentController.intForKey("xp value for duplicate");
	}

	/// <summary>
	/// Returns true when the item was already owned. In that case the unlock state is left as is,
	/// the duplicate banner appears after 0.5 s and the XP is awarded after 1.5 s; the coin burst
	/// plays only if a BonusCoinExploder exists. Otherwise the item is unlocked and the result is
	/// false.
	/// </summary>
	private bool tryUnlock(string itemID)
	{
		if (EconomyController.itemIsUnlocked(itemID))
		{
			this.currentIsDuplicate = true;
			AnimationHelper.playAfterDelay(this, 0.5f, delegate
			{
				GameController.instance.menuController.showPanelWithName("DuplicateCharacterBanner", 0f);
			});
			AnimationHelper.playAfterDelay(this, 1.5f, delegate
			{
				BonusCoinExploder bonusCoinExploder = UnityEngine.Object.FindObjectOfType<BonusCoinExploder>();
				int xpAmount = this.xpAmountForItem(itemID);
				if (bonusCoinExploder != null)
				{
					bonusCoinExploder.explodeXP(xpAmount);
				}
				ProgressionController.awardXP(itemID, xpAmount);
			});
			return true;
		}
		this.currentIsDuplicate = false;
		EconomyController.unlockItem(itemID);
		return false;
	}

	private void unlockSecretCharacterNotification(object note)
	{
		// The payload is expected to be the item ID; `as` gives null for any payload that is not a
		// string.
		string itemID = note as string;
		this.isDuplicate = this.tryUnlock(itemID);
		this.show(itemID);
		AnimationHelper.playAfterDelay(this, 0.3f, delegate
		{
			GameController.instance.menuController.showPanelWithName("SecretUnlockBanner", 0f);
		});
	}

	private void unlockNewCharacterNotification(object note)
	{
		int unlockedCount = this.characterSelector.unlockedItemCount();
		// The pick depends on how many items are already unlocked.
		string itemID = this.characterMeta.chooseNewPrizeCharacter(unlockedCount);
		this.isDuplicate = this.tryUnlock(itemID);
		this.show(itemID);
	}

	public void unlockItem()
	{
		int unlockedCount = this.characterSelector.unlockedItemCount();
		string itemID = this.characterMeta.choosePrizeMachineCharacter(unlockedCount);
		MDebug.Log("PICKED ITEM: " + itemID, null);
		// The sound is chosen before tryUnlock, because tryUnlock unlocks the item and a check
		// made after it would always find the item owned.
		if (!EconomyController.itemIsUnlocked(itemID))
		{
			SoundController.playSoundEvent(this.newCharacterUnlockSound);
		}
		else
		{
			SoundController.playSoundEvent(this.sameCharacterUnlockSound);
		}
		this.isDuplicate = this.tryUnlock(itemID);
		this.show(itemID);
	}

	public void hide()
	{
		this.unlockedCamera.enabled = false;
		this.mountPoint.gameObject.SetActive(false);
		this.background.gameObject.SetActive(false);
	}

	public void show(string itemID)
	{
		this.currentItemID = itemID;
		this.background.gameObject.SetActive(true);
		this.background.placeAndSize();
		// Old models are removed first, so only one model sits on the mount; the mount is turned
		// to a fixed yaw of 220 degrees.
		TransformExtensions.DestroyChildren(this.mountPoint, true);
		this.mountPoint.transform.eulerAngles = new Vector3(0f, 220f, 0f);
		this.mountPoint.gameObject.SetActive(true);
		this.unlockedCamera.enabled = true;
		GameController.instance.logoMover.moveOut();
		GameObject model = ObjectFactory.instance.pooledObject(itemID);
		model.transform.SetParent(this.mountPoint);
		model.transform.localPosition = Vector3.zero;
		model.transform.localEulerAngles = Vector3.zero;
		model.transform.localScale = Vector3.one;
		model.layer = base.gameObject.layer;
		// The layer is copied to every transform under the model, inactive ones included, so the
		// whole model shares this controller's layer.
		Transform[] parts = model.GetComponentsInChildren<Transform>(true);
		foreach (Transform part in parts)
		{
			part.gameObject.layer = base.gameObject.layer;
		}
		ModelSwapAnimation swapper = model.GetComponent<ModelSwapAnimation>();
		if (swapper != null)
		{
			swapper.startAnimation();
		}
		// Stays 0 unless this is a duplicate, where it becomes 2; the same value goes to every
		// panel shown below. Outside play mode no panels are moved.
		float timeScale = 0f;
		if (Application.isPlaying)
		{
			GameController.instance.moveOutAllPanels();
			if (this.isDuplicate)
			{
				timeScale = 2f;
			}
			GameController.instance.menuController.showPanelWithName("UnlockDisplayButtons", timeScale);
			GameController.instance.menuController.showPanelWithName("UnlockDisplayBackButton", timeScale);
		}
		NotificationServer.instance.postNotification("TerrainDidChangeNotification", this.characterSelector.lightRigKey);
		int boxCost = EnvironmentController.intForKey("mystery box cost");
		int wallet = EconomyController.playerWallet();
		// The another-prize buttons appear only if the wallet covers the mystery box cost and some
		// prize-machine characters remain locked: with a cost of 100, a wallet of 150 shows them
		// and a wallet of 80 does not.
		if (wallet >= boxCost && !SpecialCharacterController.instance.unlockedAllPrizeMachineCharacters())
		{
			GameController.instance.menuController.showPanelWithName("AnotherPrizeButtons", timeScale);
		}
	}

	public void characterNameButtonWasPressed()
	{
		CharacterDetailController characterDetailController = UnityEngine.Object.FindObjectOfType<CharacterDetailController>();
		this.hide();
		// The detail screen is told to return here when its back action is used.
		characterDetailController.goBackContext = CharacterDetailBackOptions.unlockDisplay;
		characterDetailController.show(this.currentItemID);
	}

	public void playButtonWasPressed()
	{
		NotificationServer.instance.postNotification("PlayerHeadWillChangeNotification", this.currentItemID);
		EconomyController.setPlayerStringForKey("character selected", this.currentItemID);
		// Reads the selection back from storage right after saving it, so the game's current
		// character matches the stored value.
		GameController.instance.currentCharacterKey = EconomyController.playerStringForKey("character selected", null);
		GameController.instance.showFitOutScreen(true);
		NotificationServer.instance.postNotification("TerrainLightsNeedUpdateNotification", null);
		this.hide();
	}

	public void showAnotherPrizeWasPressed()
	{
		// The display is hidden before the prize machine opens its vending list.
		this.hide();
		PrizeController coinMachine = PrizeController.coinMachine;
		coinMachine.showForPurchaseFromVendingList();
	}
}
