/*
 * Drives a carousel of item slots that is seen through its own camera. It gathers the slot
 * components under selectionRoot, moves the input handler to a chosen slot, and refreshes labels,
 * buttons and backdrop as the selection changes. show turns on the camera and root, then on the
 * next frame snaps to the requested or stored item; hide resets slots to idle and turns everything
 * off. Single-item and pack purchases go through EconomyController's in-app purchase, and a static
 * flag blocks overlapping purchases. Helpers rebuild slot geometry from a prefab list and step
 * through every slot to take screenshots.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

using Ellavex;

public class VendingItemController: MonoBehaviour {

	/// <summary>
	/// Player-string key that show reads when it is given no item key, so the carousel reopens on
	/// that stored item.
	/// </summary>
	public string stateKey = "slot item selected";
	public string defaultItemKey = string.Empty;

	public string itemGeometryPrefix = "goodguy_";

	public string lootDropTableName = null;

	public string prefabPath = "Assets/Project/Prefabs/CharacterHeads";


	public ListOfPrefabs geometryPrefabs;

	public GameObject itemPrefab;

	public List<string> itemOrderList = new List<string>();

	public List<Texture> backdropTextureList = new List<Texture>();
	public Texture defaultBackdropTexture;

	public MeshRenderer backdropRenderer;

	public string lightRigKey = string.Empty;

	/// <summary>
	/// Filled by findAllItems from selectionRoot's children. Almost every lookup here (moveToItem,
	/// slotForID, unlock counting, screenshots) walks this list, and its order follows the scene
	/// hierarchy.
	/// </summary>
	protected List<CarouselItemSlot> allItems = new List<CarouselItemSlot>();
	public List<string> paxModeItemWhitelist = new List<string>();

	/// <summary>
	/// Only consulted by resetAllToIdle, and only when useItemGroups is true.
	/// </summary>
	protected List<CarouselItemGroup> allGroups = new List<CarouselItemGroup>();

	public Camera itemSelectionCamera;

	public GameObject selectionRoot;

	public CarouselInputHandler inputControl;

	public BackgroundTileAnimator background;

	public GameObject buttonController;

	public Text itemNameLabel;
	public Image itemNameSlug;
	public Text itemInfoLabel;

	public Text priceLabel;
	public Text progressionLabel;

	public Text creditsLabel;

	public GameObject linkButton;
	public GameObject shareButton;
	public GameObject creditsButton;

	public GameObject playButton;
	public GameObject buyButton;
	public GameObject lockButton;

	public GameObject infoButton;

	public Button anotherPrizeButton;

	public Transform itemRotator;

	protected CarouselItemSlot currentSelection;
	/// <summary>
	/// Returns null until changeSelection has run at least once.
	/// </summary>
	public string currentSelectedID() {
		if (currentSelection == null) {
			return null;
		}

		return currentSelection.itemIdKey;
	}

	public Material forceMaterial;
	public Material blackMaterial;

	private CarouselItemGroup currentGroup;

	public bool useItemGroups = false;


	/// <summary>
	/// The camera component and its GameObject are both toggled, together with selectionRoot, so a
	/// single call shows or hides the whole carousel view.
	/// </summary>
	public virtual void enableVendingController(bool state) {
		itemSelectionCamera.enabled = state;
		itemSelectionCamera.gameObject.SetActive(state);
		selectionRoot.SetActive(state);
	}

	/// <summary>
	/// Starts hidden with input off, then collects the slots. Later lookups depend on allItems
	/// being filled here, or lazily by slotForID.
	/// </summary>
	public virtual void bootstrap() {
		enableVendingController(false);
		inputControl.gameObject.SetActive(false);

		findAllItems();
	}


	/// <summary>
	/// Looks only at direct children of selectionRoot and takes the first CarouselItemSlot found
	/// beneath each one. It appends without clearing, so each call adds every slot found again.
	/// </summary>
	public void findAllItems() {
		for (int i=0; i<selectionRoot.transform.childCount; i++) {
			CarouselItemSlot theSlot = selectionRoot.transform.GetChild(i).GetComponentInChildren<CarouselItemSlot>();
			if (theSlot != null) {
				allItems.Add(theSlot);
			}
		}
	}

	public void backButtonWasPressed() {
		hide();
	}

	/// <summary>
	/// Unlike hide, this turns the view off at once and hands control to the game-over offers
	/// instead of the fit-out screen.
	/// </summary>
	public void backButtonWasPressedFromQuestReward() {
		resetAllToIdle();
		inputControl.gameObject.SetActive(false);
		enableVendingController(false);
		GameController.instance.menuController.moveOutAllPanels();
		GameController.instance.showGameOverWithOffers();
	}

	public virtual void hide() {
		hide(GameController.instance.needsLoading);
	}

	/// <summary>
	/// In play mode the camera and root stay on for 0.1 s after the fit-out screen is requested, so
	/// they are turned off only after that screen has been shown. Outside play mode there is
	/// nothing to wait for, so they are turned off immediately.
	/// </summary>
	public virtual void hide(bool fitoutLoad) {

		resetAllToIdle();
		inputControl.gameObject.SetActive(false);
		if (Application.isPlaying) {
			GameController.instance.showFitOutScreen(fitoutLoad);
			NotificationServer.instance.postNotification("TerrainLightsNeedUpdateNotification");
			AnimationHelper.playAfterDelay(this, 0.1f, () => {
				enableVendingController(false);
			});
		} else {
			enableVendingController(false);
		}
	}

	public void showButtonWasPressed() {
		GameController.instance.logoMover.moveOut();
		show();
	}

	/// <summary>
	/// Passing null makes show fall back to the item stored under stateKey.
	/// </summary>
	public virtual void show() {
		show(null);
	}

	public int unlockedItemCount() {
		int count = 0;
		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i].isUnlocked()) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Clears isSelected on every slot before redrawing it. changeSelection relies on this and sets
	/// the current slot's flag only afterwards.
	/// </summary>
	public virtual void updateHeadDisplays() {
		for (int i=0; i<allItems.Count; i++) {
			allItems[i].isSelected = false;
			allItems[i].updateHeadDisplay();
		}
	}

	/// <summary>
	/// Formats normal unlocked characters over total characters. For example, 12 unlocked out of 40
	/// gives "12/40".
	/// </summary>
	public static string characterCollectionProgression() {
		SpecialCharacterController sc = SpecialCharacterController.instance;
		int total = sc.totalCharacters();
		return sc.totalNormalCharactersUnlocked() + "/" + total;
	}

	public virtual void updateProgression() {
		// The label is optional; subclasses or scenes without it simply skip the update.
		if (progressionLabel == null) { return; }

		progressionLabel.text = VendingItemController.characterCollectionProgression();
	}

	/// <summary>
	/// A null itemKey becomes the stored player string, which may itself be null, and moveToItem
	/// then selects the first slot. isFromBoostGift only suppresses the showPanels hook; everything
	/// else runs the same way.
	/// </summary>
	public virtual void show(string itemKey, bool isFromBoostGift = false) {

		if (itemKey == null) {
			itemKey = EconomyController.playerStringForKey(stateKey, null);
		}

		enableVendingController(true);
		updateHeadDisplays();

		background.placeAndSize();

		updateProgression();

		if (Application.isPlaying) {
			GameController.instance.moveOutAllPanels();

			GameController.instance.menuController.showPanelWithName("CarouselEventDrop");

			if (!isFromBoostGift) {
				showPanels();
			}
		}

		NotificationServer.instance.postNotification("SpecialPanelsOverlayShouldHideNotification");
		NotificationServer.instance.postNotification("TerrainDidChangeNotification", lightRigKey);

		// Moving to the item waits one frame, after the camera and selection root are enabled
		// above. The input state is reset first, so the move shifts the pilots, not the nubbins.
		AnimationHelper.playOnNextFrame(this, () => {
			inputControl.reset();
			moveToItem(itemKey);
			inputControl.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Empty here, for subclasses to show their own panels.
	/// </summary>
	public virtual void showPanels() {
	}

	public void moveToRandomItem() {
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
		// Count-1. This needs at least one slot.
		moveToItem(allItems[UnityEngine.Random.Range(0,allItems.Count)].itemIdKey);
	}

	public CarouselItemSlot randomItem() {
		return allItems[UnityEngine.Random.Range(0,allItems.Count)];
	}

	/// <summary>
	/// Builds its own local slot list, which shadows the field, so it works before bootstrap has
	/// run. Every slot is snapped to idle before the match is snapped to its show position, and
	/// each slot is expected to carry a CarouselMoveOnSelect. A key that matches no slot leaves
	/// everything idle.
	/// </summary>
	public void showItemInEditor(string itemKey) {
		List<CarouselItemSlot> allItems = new List<CarouselItemSlot>();
		for (int i=0; i<selectionRoot.transform.childCount; i++) {
			CarouselItemSlot theSlot = selectionRoot.transform.GetChild(i).GetComponentInChildren<CarouselItemSlot>();
			if (theSlot != null) {
				allItems.Add(theSlot);
			}
		}
		for (int i=0; i<allItems.Count; i++) {
			allItems[i].gameObject.GetComponent<CarouselMoveOnSelect>().snapToIdlePosition();
		}
		string checkName = itemKey.ToLower();
		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i].itemIdKey.ToLower() == checkName) {
				inputControl.snapToKid(allItems[i].gameObject);
				allItems[i].gameObject.GetComponent<CarouselMoveOnSelect>().snapToShowPosition();
				return;
			}
		}
	}

	/// <summary>
	/// In group mode the groups position their own items; otherwise each child's
	/// CarouselMoveOnSelect is snapped straight to idle, and children without one are skipped.
	/// </summary>
	public void resetAllToIdle() {
		if (useItemGroups) {
			for (int i=0; i<allGroups.Count; i++) {
				allGroups[i].MoveItemsIntoPosition(false, true);
			}
		} else {
			for (int i=0; i<selectionRoot.transform.childCount; i++) {
				CarouselMoveOnSelect moveController = selectionRoot.transform.GetChild(i).GetComponentInChildren<CarouselMoveOnSelect>();
				if (moveController != null) {
					moveController.snapToIdlePosition();
				}
			}
		}
	}

	/// <summary>
	/// A null key selects the first slot directly, which needs allItems to be non-empty. Other keys
	/// are matched case-insensitively, and an unknown key does nothing.
	/// </summary>
	public void moveToItem(string itemKey) {

		if (itemKey == null) {
			allItems[0].carouselSlotWasSelected();
			return;
		}

		string checkName = itemKey.ToLower();
		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i].itemIdKey.ToLower() == checkName) {
				inputControl.snapToKid(allItems[i].gameObject);
				return;
			}
		}
	}

	/// <summary>
	/// Fills allItems on first use, so lookups work even if bootstrap has not run.
	/// </summary>
	public CarouselItemSlot slotForID(string itemKey) {

		if (itemKey == null) {
			return null;
		}

		if (allItems.Count == 0) {
			findAllItems();
		}

		string checkName = itemKey.ToLower();
		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i].itemIdKey.ToLower() == checkName) {
				return allItems[i];
			}
		}

		return null;
	}

	/// <summary>
	/// When nothing is selected yet, currentSelection is null and every slot is hidden;
	/// showUnselected restores the same set.
	/// </summary>
	public void hideUnselected() {
		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i] != currentSelection) {
				allItems[i].gameObject.SetActive(false);
			}
		}
	}

	public void showUnselected() {
		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i] != currentSelection) {
				allItems[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// These three fields debounce backdrop changes: changeToSlot holds the latest slot, the
	/// countdown is re-armed on each change, and the active flag keeps a single coroutine running.
	/// </summary>
	private CarouselItemSlot changeToSlot;
	private bool slotClockIsActive = false;
	private int slotClockCountdown = 0;
	public void carouselSelectionDidChange(CarouselItemSlot theSlot) {

		// While a select lock is held, only the locked slot may become the selection; changes to
		// any other slot are dropped.
		if (CarouselInputHandler.selectLock && CarouselInputHandler.selectLock != theSlot) {
			return;
		}

		changeToSlot = theSlot;
		changeSelection(changeToSlot);

		// Re-arming the countdown extends the running coroutine rather than starting another. For
		// example, a change at 0 s and another at 0.05 s leave one coroutine that loops twice and
		// sets the backdrop about 0.2 s in, for the second slot.
		slotClockCountdown = 1;

		if (slotClockIsActive) {
			return;
		}

		StartCoroutine(delayedBackdropChange());
	}

	/// <summary>
	/// Each pass decrements the countdown and then waits 0.1 s, so the backdrop is applied at least
	/// 0.1 s after the last selection change, using whichever slot came last.
	/// </summary>
	private IEnumerator delayedBackdropChange() {
		slotClockIsActive = true;
		while (slotClockCountdown > 0) {
			slotClockCountdown--;
			yield return new WaitForSeconds(0.1f);
		}

		slotClockIsActive = false;

		setBackdropForSlot(changeToSlot);
	}

	/// <summary>
	/// Labels and buttons update immediately, while the backdrop goes through the delayed path in
	/// carouselSelectionDidChange.
	/// </summary>
	public void changeSelection(CarouselItemSlot theSlot) {
		currentSelection = theSlot;
		updateHeadDisplays();
		updateProgression();
		currentSelection.isSelected = true;

		currentSelection.updateInfoFields(
			itemNameLabel,
			itemInfoLabel,
			linkButton,
			creditsLabel,
			creditsButton,
			itemNameSlug
		);
		GameController.instance.menuController.hidePanelWithName("SecretUnlockBanner");
		NotificationServer.instance.postNotification("CharacterSelectionDidChangeNotification", (object)currentSelection);

		// Precedence is info, then secret lock, then play for unlocked slots, and buy otherwise.
		if (currentSelection.shouldShowInfoButton()) {
			activateInfoButton();
		} else if (currentSelection.shouldShowSecretButton()) {
			activateLockButton();
		} else if (currentSelection.isUnlocked()) {
			activatePlayButton();
		} else {
			activateBuyButton();
		}
	}

	/// <summary>
	/// The base version ignores the slot and always shows the default texture; subclasses choose
	/// per-slot textures.
	/// </summary>
	public virtual void setBackdropForSlot(CarouselItemSlot theSlot) {
		setBackdropTextureWithID(null);
	}

	/// <summary>
	/// This sets the texture on the renderer's shared material, so every renderer using that
	/// material changes too. Names are matched case-insensitively, and a missing name logs and
	/// falls back to the default.
	/// </summary>
	public void setBackdropTextureWithID(string itemID) {
		if (itemID == null) {
			backdropRenderer.sharedMaterial.mainTexture = defaultBackdropTexture;
			return;
		} 

		string key = itemID.ToLower();
		for (int i=0; i<backdropTextureList.Count; i++) {
			if (backdropTextureList[i].name.ToLower() == key) {
				backdropRenderer.sharedMaterial.mainTexture = backdropTextureList[i];
				return;
			}
		}
		MDebug.LogRed("[VENDING CONTROL] Did not find backrop texture with key: " + itemID);
		backdropRenderer.sharedMaterial.mainTexture = defaultBackdropTexture;
	}

	/// <summary>
	/// The button handlers below are empty hooks for subclasses.
	/// </summary>
	public virtual void playButtonWasPressed() {
	}

	public virtual void infoButtonWasPressed() {
	}

	public virtual void linkButtonWasPressed() {
	}
	
	public virtual void infoActionButtonWasPressed() {
	}
	
	public virtual void infoActionBackButtonWasPressed() {
	}


	/// <summary>
	/// Each activate method shows exactly one of play, lock, buy and the optional info button, and
	/// hides the rest.
	/// </summary>
	public virtual void activatePlayButton() {
		playButton.SetActive(true);
		lockButton.SetActive(false);
		buyButton.SetActive(false);
		if (infoButton != null) {
			infoButton.SetActive(false);
		}
	}

	public virtual void activateInfoButton() {
		playButton.SetActive(false);
		lockButton.SetActive(false);
		buyButton.SetActive(false);
		if (infoButton != null) {
			infoButton.SetActive(true);
		}
	}

	public virtual void activateLockButton() {
		playButton.SetActive(false);
		lockButton.SetActive(true);
		buyButton.SetActive(false);
		if (infoButton != null) {
			infoButton.SetActive(false);
		}
	}

	public virtual void buyButtonWasPressed() {
		MDebug.Log("BUY!");
		purchaseItem(currentSelection);
	}

	/// <summary>
	/// If the biller is not ready, the lock button is shown instead, so no price or buy button
	/// appears without a working store.
	/// </summary>
	public virtual void activateBuyButton() {
		if (EconomyController.instance.billerIsReady == false) {
			activateLockButton();
			return;
		}

		priceLabel.text = EconomyController.priceStringForItem(currentSelection.itemIdKey.ToLower());
		playButton.SetActive(false);
		lockButton.SetActive(false);
		buyButton.SetActive(true);
		if (infoButton != null) {
			infoButton.SetActive(false);
		}
	}

	/// <summary>
	/// Static, so it blocks overlapping purchases across every controller instance. It is cleared
	/// only in the success or failure paths below.
	/// </summary>
	public static bool itemIsBeingPurchased = false;

	/*
	 * Purchase 
	 */
	public void purchaseItem( CarouselItemSlot theItem, System.Action success = null, System.Action fail = null) {

		// Ids starting with "itempack_" go through the pack flow, which does its own guarding.
		if (theItem.itemIdKey.StartsWith("itempack_")) {
			purchaseItemPack(theItem.itemIdKey,success,fail);
			return;
		}

		// Under iPhone autoplay, and while a purchase is already running, this returns without
		// calling success or fail.
		if (Application.platform == RuntimePlatform.IPhonePlayer && EnvironmentController.boolForKey("autoplay is active") == true) {
			return;
		}
		if (itemIsBeingPurchased) {
			return;
		}
		itemIsBeingPurchased = true;

		GameController.instance.showPanelWithName("darkDrop");

		Action<string> purchaseSuccess = (string gameID) => {

			// gameID is the id the store reports back. The analytic event and the special segment
			// checks use the slot's own key instead.
			EconomyController.unlockItem(gameID);
			decimal price = EconomyController.priceForItem(gameID);
			if (price > (decimal)0) {
				EconomyController.setPlayerStringForKey("playerHasPurchasedItem", "YES");
				EconomyController.incrementCharactersPurchased();

				// since a character/head purchase happened, set the whale status

				SegmentController.setPlayerInSegment(PlayerSegment.buyer);

				if (theItem.itemIdKey == "goodguy_piggy") {
					SegmentController.setPlayerInSegment(PlayerSegment.doublerBuyer);
				} else if (theItem.itemIdKey == "goodguy_piggy_gold") {
					SegmentController.setPlayerInSegment(PlayerSegment.doublerBuyer);
				}
			}

			EconomyController.purchaseAnalyticEvent(theItem.itemIdKey);
			// The flag and the darkDrop panel are cleared only after this 0.2 s delay, but
			// activatePlayButton and the success callback below run straight away.
			AnimationHelper.playAfterDelay(this, 0.2f, () => {

				updateHeadDisplays();
				updateProgression();

				moveToItem(gameID);
				itemIsBeingPurchased = false;
				GameController.instance.hidePanelWithName("darkDrop");

				PrizeController prizeMachine = PrizeController.coinMachine;
				if (prizeMachine != null) {
					prizeMachine.startExplosionParticles();
				}

				newCharacterUnlockSound = SoundEventType.newCharacterUnlockSound;
				SoundController.playSoundEvent(newCharacterUnlockSound);
			});


			activatePlayButton();

			if (success != null) {
				success();
			}

		};

		Action<string> purchaseFail = (string gameID) => {
			itemIsBeingPurchased = false;

			showFailPanel();

			if (fail != null) {
				fail();
			}
		};

		// The store request waits 0.5 s after darkDrop is shown.
		AnimationHelper.playAfterDelay(this, 0.5f, () => {
			EconomyController.instance.inAppPurchase(theItem.itemIdKey, purchaseSuccess, purchaseFail);
		});
	}

	public void removeItemFromCarousel( string itemID ) {
		string checkID = itemID.ToLower();

		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i].itemIdKey.ToLower() == checkID) {
				removeItemFromCarousel(allItems[i]);
				return;
			}
		}
	}

	/// <summary>
	/// Destroys the geometry and the slot object at once, then respaces the remaining children.
	/// This expects an ObjectSpacer on selectionRoot.
	/// </summary>
	private void removeItemFromCarousel(CarouselItemSlot theSlot) {
		allItems.Remove(theSlot);

		GameObject.DestroyImmediate(theSlot.geometry);
		GameObject.DestroyImmediate(theSlot.gameObject);

		ObjectSpacer spacer = selectionRoot.GetComponent<ObjectSpacer>();
		spacer.spaceObjects();
	}

	private SpecialCharacterController special;

	public SoundEventType newCharacterUnlockSound;
	public SoundEventType sameCharacterUnlockSound;
	public SoundEventType characterPackUnlockSound;

	/// <summary>
	/// The number of unlocked slots is counted first and passed to the character picker, which may
	/// use it to bias its choice.
	/// </summary>
	public virtual void unlockItem(PilotVariant variant = PilotVariant.Normal, bool unique = false) {

		int unlocked = 0;
		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i].isUnlocked()) {
				unlocked++;
			}
		}

		if (special == null) {
			special = SpecialCharacterController.instance;
		}

		string randomItem = string.Empty;

		if (variant == PilotVariant.Normal) {
			randomItem = special.choosePrizeMachineCharacter(unlocked);
		} else {
			MDebug.LogChatreuse("VendingItemController.unlockItem( gold, " + unique + " )");
			randomItem = special.chooseGoldPrizeMachineCharacter(unique, unlocked);
		}

		MDebug.Log("PICKED ITEM: " + randomItem);

		// The sound is chosen before unlockItem runs, so itemIsUnlocked still reflects the state
		// before this prize. Gold prizes always play the golden sound.
		if (variant == PilotVariant.Gold) {
			SoundController.playSoundEvent(SoundEventType.goldenCharacterUnlockSound);
		} else if (EconomyController.itemIsUnlocked(randomItem) == false) {
			newCharacterUnlockSound = SoundEventType.newCharacterUnlockSound;
			SoundController.playSoundEvent(newCharacterUnlockSound);
		} else {
			sameCharacterUnlockSound = SoundEventType.sameCharacterUnlockSound;
			SoundController.playSoundEvent(sameCharacterUnlockSound);
		}

		EconomyController.unlockItem(randomItem);
		// The first gold prize also unlocks the "goodguy_random_gold" entry.
		if (variant == PilotVariant.Gold && EconomyController.itemIsUnlocked("goodguy_random_gold") == false) {
			EconomyController.unlockItem("goodguy_random_gold");
		}

		show(randomItem);
		showWinAPrizeInCarouselButton();
	}

	public void purchaseItemPack( string packID, System.Action success = null, System.Action fail = null ) {

		if (Application.platform == RuntimePlatform.IPhonePlayer && EnvironmentController.boolForKey("autoplay is active") == true) {
			return;
		}

		if (itemIsBeingPurchased) {
			return;
		}

		itemIsBeingPurchased = true;

		GameController.instance.showPanelWithName("darkDrop");

		Action<string> purchaseSuccess = (string gameID) => {
			// gameID here is the pack's own id, so the pack slot is removed from the carousel
			// before its contents are shown.
			removeItemFromCarousel(gameID);
			EconomyController.unlockItem(gameID);
			decimal price = EconomyController.priceForItem(gameID);
			if (price > (decimal)0) {
				EconomyController.setPlayerStringForKey("playerHasPurchasedItem", "YES");
			}
			EconomyController.purchaseAnalyticEvent(gameID);


			enableVendingController(true);
			// Shadows the field: from here, allItems means the item ids in the pack.
			List<string> allItems = EconomyController.instance.itemsInPack(packID);

			MDebug.LogBlue("items in pack: " + allItems.Count);

			float explodeDelay = 0.2f;

			GameController.instance.hidePanelWithName("darkDrop");
			GameController.instance.hidePanelWithName("CharacterSelectionWorldBanner");
			GameController.instance.hidePanelWithName("AnotherPrizeButtons");
			GameController.instance.hidePanelWithName("CharacterSelectBackButton");
			GameController.instance.hidePanelWithName("CharacterSelectButtons");

			for (int i=0; i<allItems.Count; i++) {

				// Ids not starting with "goodguy" are written to the "slot item selected" player
				// string and reset the upgrade controller; they get no reveal.
				if (allItems[i].StartsWith("goodguy") == false) {
					EconomyController.setPlayerStringForKey("slot item selected", allItems[i]);
					var upgradeController = (UpgradeController)GameObject.FindObjectOfType(typeof(UpgradeController));
					if (upgradeController != null) {
						upgradeController.resetUpgrade();
					}

					continue;
				}

				// Reveals are staggered by 1.3 s. With two goodguy items they fire at 0.2 s and
				// 1.5 s, and the final step below runs at 2.8 s.
				explodeItemAfterDelay(allItems[i], explodeDelay);

				explodeDelay += 1.3f;
			}

			// The purchase flag stays set until every reveal has played, which blocks new
			// purchases during the sequence.
			AnimationHelper.playAfterDelay(this, explodeDelay, () => {
				itemIsBeingPurchased = false;

				GameController.instance.showPanelWithName("CharacterSelectBackButton");
				GameController.instance.showPanelWithName("CharacterSelectionWorldBanner");
				GameController.instance.showPanelWithName("CharacterSelectButtons");

				activatePlayButton();

				if (success != null) {
					success();
				}

				if (this is CharacterSelectionController) {
					(this as CharacterSelectionController).CheckForRedundantHeadPack();
				}

				showWinAPrizeInCarouselButton();
			});
		};

		Action<string> purchaseFail = (string gameID) => {
			itemIsBeingPurchased = false;
			showFailPanel();

			if (fail != null) {
				fail();
			}
		};

		AnimationHelper.playAfterDelay(this, 0.5f, () => {
			EconomyController.instance.inAppPurchase(packID, purchaseSuccess, purchaseFail);
		});
	}

	/// <summary>
	/// Each reveal redraws every slot, moves to the item, and plays particles and the pack sound.
	/// </summary>
	public void explodeItemAfterDelay(string itemID, float delay) {
		AnimationHelper.playAfterDelay(this, delay, () => {
			MDebug.LogBlue("splode item: " + itemID);

			updateHeadDisplays();
			updateProgression();

			moveToItem(itemID);

			PrizeController prizeMachine = PrizeController.coinMachine;
			if (prizeMachine != null) {
				prizeMachine.startExplosionParticles();
			}

			characterPackUnlockSound = SoundEventType.characterPackUnlockSound;
			SoundController.playSoundEvent(characterPackUnlockSound);
		});
	}

	/// <summary>
	/// Shows the pack's first item before buying, which requires the pack to list at least one
	/// item.
	/// </summary>
	public void purchasePackFromBanner(string packID, System.Action success = null, System.Action fail = null) {

		List<string> allItems = EconomyController.instance.itemsInPack(packID);

		show(allItems[0]);
		purchaseItemPack(packID,success,fail);
	}

	/// <summary>
	/// If no slot matches itemID, no purchase starts and neither callback is called.
	/// </summary>
	public void purchaseFromUnlockBanner(string itemID, System.Action success = null, System.Action fail = null) {

		GameController.instance.resetTryCharacter();
		show(itemID);

		for (int i=0; i<allItems.Count; i++) {
			if (allItems[i].itemIdKey.ToLower() == itemID.ToLower()) {
				purchaseItem(allItems[i], success, fail);
				return;
			}
		}
	}

	public virtual void showFailPanel() {
		GameController.instance.showPanelWithName("PurchaseErrorPanel");
		GameController.instance.showPanelWithName("darkDrop");
	}

	/// <summary>
	/// Returns false when no slot exists for the id, or when the character is disabled. The second
	/// check reads the cached special field.
	/// </summary>
	private bool itemCanBeUnlocked(string itemID) {
		CarouselItemSlot theSlot = slotForID(itemID);
		if (theSlot == null) {
			return false;
		}

		if (special.characterIsEnabled(itemID) == false) {
			return false;
		}

		return true;

	}

	/// <summary>
	/// The eligibility flag is stored and, once set, stays set. For example, with a cost of 500, a
	/// wallet of 600 and no golden tickets, the player becomes eligible and the button is enabled
	/// unless every normal and gold prize character is unlocked. If the wallet later drops to 300,
	/// the button is shown but disabled.
	/// </summary>
	public virtual void showWinAPrizeInCarouselButton() {

		int prizeCost = EnvironmentController.intForKey("mystery box cost");
		int wallet = EconomyController.playerWallet();

		bool playerIsEligible = EconomyController.playerStringForKey("coinMachineIsAvailable", null).parseBool();

		bool canBuyGolden = EconomyController.goldenTicketsUnlocked;

		if (playerIsEligible == false) {
			if (EconomyController.playerWallet() >= prizeCost || canBuyGolden == true) {
				playerIsEligible = true;
				EconomyController.setPlayerStringForKey("coinMachineIsAvailable", "true");
			}
		}

		GameController.instance.menuController.showPanelWithName("AnotherPrizeButtons");
		anotherPrizeButton.interactable = false;

		if (playerIsEligible) {
			anotherPrizeButton.interactable = true;

			if (canBuyGolden == false) {
				if (wallet < prizeCost || (SpecialCharacterController.instance.unlockedAllPrizeMachineCharacters() && SpecialCharacterController.instance.unlockedAllGoldPrizeMachineCharacters())) {
					anotherPrizeButton.interactable = false;
				}
			}
		}
	}

	/// <summary>
	/// Resets and hides the carousel before the prize machine takes over the screen.
	/// </summary>
	public void showPrizesFromItemSelector() {
		resetAllToIdle();
		enableVendingController(false);
		inputControl.gameObject.SetActive(false);
		SingletonMono<PrizeMachineChoice>.instance.ShowPrizeMachine();
	}

	public void showGoldPrizesFromItemSelector() {
		resetAllToIdle();
		enableVendingController(false);
		inputControl.gameObject.SetActive(false);
		PrizeController goldPrize = PrizeController.goldenTicketMachine;
		goldPrize.showForPurchaseFromVendingList();
	}

	/*
	 * Generate head meshes add upgrades to heads that exist
	 */

	public List<string> allGeometryNames() {
		List<string> geometryNames = new List<string>();
		for (int i=0; i<geometryPrefabs.prefabs.Count; i++) {
			geometryNames.Add(geometryPrefabs.prefabs[i].name.ToLower());
		}
		return geometryNames;
	}

	/// <summary>
	/// Prefab names are normalised by filteredItemID, but checkName is only lowercased. A prefab
	/// named "A-B.c" becomes "a_b_c", so "A_B_C" finds it and "a-b.c" does not.
	/// </summary>
	public GameObject geometryWithName(string checkName) {

		string cn = checkName.ToLower();

		for (int i=0; i<geometryPrefabs.prefabs.Count; i++) {
			string name = filteredItemID(geometryPrefabs.prefabs[i].name);
			if (name == cn) {
				return geometryPrefabs.prefabs[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Rebuilds the list from scratch in hierarchy order, skipping children without a slot.
	/// </summary>
	public void fillOrderList() {
		itemOrderList.Clear();
		for (int i=0; i<selectionRoot.transform.childCount; i++) {
			GameObject entryHolder = selectionRoot.transform.GetChild(i).gameObject;
			CarouselItemSlot theItem = entryHolder.GetComponentInChildren<CarouselItemSlot>();
			if (theItem == null) {
				continue;
			}

			itemOrderList.Add(theItem.itemIdKey);
		}
	}

	public void updateAllGeometry() {
		for (int i=0; i<selectionRoot.transform.childCount; i++) {
			GameObject entryHolder = selectionRoot.transform.GetChild(i).gameObject;

			CarouselItemSlot theItem = entryHolder.GetComponentInChildren<CarouselItemSlot>();
			if (theItem == null) {
				continue;
			}

			updateGeometry(theItem);
			theItem.setInitialRotation();
		}
	}
	
	/// <summary>
	/// Drops existing models, then attaches the base model and any of the frame variants 1 to 6
	/// that exist. Variants that are missing are skipped.
	/// </summary>
	private void updateGeometry(CarouselItemSlot theItem) {
		theItem.destroyModels();

		GameObject model = geometryWithName(theItem.itemIdKey);
		if (model != null) {
			attachGeometry(theItem, model);
		}

		model = geometryWithName(theItem.itemIdKey + "_frame_1");
		if (model != null) {
			attachGeometry(theItem, model);
		}

		model = geometryWithName(theItem.itemIdKey + "_frame_2");
		if (model != null) {
			attachGeometry(theItem, model);
		}

		model = geometryWithName(theItem.itemIdKey + "_frame_3");
		if (model != null) {
			attachGeometry(theItem, model);
		}

		model = geometryWithName(theItem.itemIdKey + "_frame_4");
		if (model != null) {
			attachGeometry(theItem, model);
		}

		model = geometryWithName(theItem.itemIdKey + "_frame_5");
		if (model != null) {
			attachGeometry(theItem, model);
		}

		model = geometryWithName(theItem.itemIdKey + "_frame_6");
		if (model != null) {
			attachGeometry(theItem, model);
		}
	}

	/// <summary>
	/// Parents the instance to the slot's mount point, then zeroes its local position and rotation
	/// and sets unit scale, so prefab offsets do not carry over.
	/// </summary>
	private void attachGeometry(CarouselItemSlot theItem, GameObject geometryPrefab) {
		GameObject theGeometry = (GameObject)GameObject.Instantiate(geometryPrefab,theItem.mountPoint);
		theItem.addModel(theGeometry);
		
		theGeometry.transform.localPosition = Vector3.zero;
		theGeometry.transform.localScale = Vector3.one;
		theGeometry.transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Turns '-' and '.' into '_' and lowercases, so "Ab-c.d" becomes "ab_c_d".
	/// </summary>
	public string filteredItemID(string rawID) {

		string temp = rawID.Replace("-", "_").Replace(".", "_");

		return temp.ToLower();
	}

	/*
	 * Auto Screenshots
	 */

	private Action<string> autoscreenshotsCompletion;
	private InAppPurchaseScreenshotMaker screenShooter;

	/// <summary>
	/// Starts a chained walk over allItems. The completion callback must be non-null, because it
	/// receives the screenshot folder when the walk ends.
	/// </summary>
	public void takeAutoScreenshots(Action<string> completion) {
		autoscreenshotsCompletion = completion;
		screenShooter = new InAppPurchaseScreenshotMaker();
		autoscreenshots(0);
	}

	/// <summary>
	/// For each index, the item is shown, the shot is taken 0.4 s later, and the next index starts
	/// at 0.6 s. An empty allItems goes straight to completion.
	/// </summary>
	public void autoscreenshots(int itemIndex) {
		if (itemIndex >= allItems.Count) {
			string dir = SystemHelper.documentFilePath("screenshots/" + screenShooter.inAppDir);
			autoscreenshotsCompletion(dir);
			return;
		}

		show(allItems[itemIndex].itemIdKey.ToLower());

		AnimationHelper.playAfterDelay(this, 0.4f, () => {
			screenShooter.screenshot(screenShooter.inAppDir, allItems[itemIndex].itemIdKey.ToLower());
		});

		AnimationHelper.playAfterDelay(this, 0.6f, () => {
			autoscreenshots(itemIndex+1);
		});
	}
}
