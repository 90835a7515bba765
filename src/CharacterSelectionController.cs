/*
 * Builds and runs the character-selection carousel on top of VendingItemController. bootstrap
 * resets the spacer, stores and unlocks the default item when no character is saved, and
 * subscribes to the head-update and gold-unlock notifications. bootstrapDidComplete starts a
 * coroutine that fills the carousel in batches across frames. The order is pig head packs, then
 * the ticket doubler and doubler, then each remaining character, with other head packs slotted
 * before their chosen heads; the coroutine ends by spacing the objects and posting a completion
 * notification. Slots created in these steps go into allItems, which lookups, unlock counts and
 * block jumps walk. setHeadWithKey swaps the model on the player's head mount and falls back to
 * "goodguy_random" when no head object is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug=MDebug;

public class CharacterSelectionController : VendingItemController 
{
	/// <summary>
	/// Static copy of useItemGroups, set in bootstrap, so the mode can be read without an instance
	/// of this controller.
	/// </summary>
	public static bool usingItemGroups;
	public GameObject headPackPrefab;
	public CarouselHeadPack[] headPacks;
	/// <summary>
	/// Character ID before which the default headPackPrefab pack is placed. It is compared
	/// case-insensitively in the build loop and passed to workOutCharacterBlock in setupItemPack.
	/// </summary>
	public string headPackInsertBefore = "goodguy_maul_cop";
	/// <summary>
	/// Holds only the packs that were actually instantiated, keyed by itemIdKey, so
	/// CheckForRedundantHeadPack can remove or refresh them. Adding a pack with the same key again
	/// overwrites the entry.
	/// </summary>
	public Dictionary<string, CarouselItemSlot> headPacksInCarousel = new Dictionary<string, CarouselItemSlot>();

	public GameObject doublerPrefab;
	public GameObject ticketDoublerPrefab;
	public SpecialCharacterController specials;
	public TerrainNubbinController nubbins;

	public string secretTextureName;
	public ObjectSpacer carouselSpacer;

	public GameObject itemGroupPrefab;
	/// <summary>
	/// One group per base character ID when useItemGroups is on; addHead and AddGoldHead find a
	/// group by a linear search on baseItemID.
	/// </summary>
	private List<CarouselItemGroup> itemGroups = new List<CarouselItemGroup>();
	
	public bool useGoldPilots;
	public GameObject goldPiggyHeadPrefab;

	/// <summary>
	/// True while a head-pack check is queued for the next frame, so repeated calls within one
	/// frame queue only one check.
	/// </summary>
	private bool willCheckHeadPackItems;
	
	public override void bootstrap()
	{
		// When none is assigned, the spacer on selectionRoot is used; clearObjects empties it
		// before the carousel is rebuilt.
		if (carouselSpacer == null)
		{
			carouselSpacer = selectionRoot.GetComponent<ObjectSpacer>();
		}
		carouselSpacer.clearObjects();

		// The carousel starts disabled and takes no input; playButtonWasPressed returns it to this
		// state after hiding.
		enableVendingController(false);
		inputControl.gameObject.SetActive(false);  

		string unlockedChar = EconomyController.playerStringForKey(stateKey);
		// A null stored value means no character has been chosen yet, so the default item is
		// stored and unlocked and a first run starts with it owned and selected.
		if (unlockedChar == null)
		{
			EconomyController.setPlayerStringForKey(stateKey, defaultItemKey);
			EconomyController.unlockItem(defaultItemKey);
			unlockedChar = defaultItemKey; 
		}
		
		// The notifications. The coin machine's, secret and new unlocks are picked, unlocked and shown once by
		// UnlockDisplayController, which also observes them; only the gold machine's unlock is handled here.
		NotificationServer.instance.addObserver(gameObject, "GoldCharacterShouldUnlockNotification", unlockGoldCharacterNotification);
		NotificationServer.instance.addObserver(gameObject, "CharacterHeadShouldUpdate", updateCharacterHead);
		
		usingItemGroups = useItemGroups;
		
		// PaxMode turns off gold pilots, so addHead creates no gold variants.
		if (ConfigurationController.PaxMode)
		{
			useGoldPilots = false;
		}
	}

	public void bootstrapDidComplete()
	{
		// allItems is emptied before the rebuild so slots from an earlier build are not counted
		// twice.
		allItems.Clear();
		buildCarosel();

		setupItemPack();
		
		// buildCarosel only starts the coroutine, which runs until its first yield, so later heads
		// may still be getting added when these calls run. Each pack's character block is worked
		// out from its appearBeforeHead.
		for (int i = 0; i < headPacks.Length; i++)
		{
			headPacks[i].workOutCharacterBlock(headPacks[i].appearBeforeHead);
		}

	}

	public void buildCarosel()
	{
		StartCoroutine(spaceOutCharacterHeadBuilding());
	}

	IEnumerator spaceOutCharacterHeadBuilding()
	{
		// headProcessCount counts slots created since the last yield; once it exceeds 10 after a
		// head is added, the coroutine waits one frame and resets to 0. Packs and doublers raise
		// the count but never trigger the yield themselves. numHeads counts doublers and
		// characters, not packs, and is only logged.
		int numberOfHeadsToProcessPerFrame = 10;
		int headProcessCount = 0;
		int numHeads = 0;
		
		if (specials == null)
		{
			specials = SpecialCharacterController.instance;
		}
		
		List<CharacterMeta> normals = new List<CharacterMeta>();
		List<CharacterMeta> secrets = new List<CharacterMeta>();

		CharacterMeta doubler = null;
		CharacterMeta ticketDoubler = null;
		
		// The two piggy IDs are pulled out as the ticket doubler and doubler; every other
		// character keeps its order in normals.
		for (int i = 0; i < specials.orderedCharacters.Count; i++)
		{
			if (specials.orderedCharacters[i].characterID == "goodguy_piggy_gold")
			{
				ticketDoubler = specials.orderedCharacters[i];
			}
			else if (specials.orderedCharacters[i].characterID == "goodguy_piggy")
			{
				doubler = specials.orderedCharacters[i];
			}
			else
			{
				normals.Add(specials.orderedCharacters[i]);
			}
		}
		
		//Separate out the pack items to determine which items to put them ahead of
		for (int i = 0; i < headPacks.Length; i++)
		{
			if (headPacks[i].itemIdKey.ToLower() == "itempack_pigs")
			{
				headProcessCount++;
				addHeadPack(headPacks[i]);
			}
		}
		
		// In PaxMode neither doubler is added; otherwise the ticket doubler is placed before the
		// doubler.
		if (ticketDoubler != null && !ConfigurationController.PaxMode)
		{
			headProcessCount++;
			addTicketDoubler(ticketDoubler);
			numHeads++;
		}
		if (doubler != null && !ConfigurationController.PaxMode)
		{
			headProcessCount++;
			addDoubler(doubler);
			numHeads++;
		}
		 
		for (int i = 0; i < normals.Count; i++)
		{
			// In PaxMode a non-empty whitelist drops any character not on it, while an empty
			// whitelist keeps them all.
			if (ConfigurationController.PaxMode && paxModeItemWhitelist.Count > 0 && !paxModeItemWhitelist.Contains(normals[i].characterID))
			{
				continue;
			}

			// The default pack goes right before the character matching headPackInsertBefore.
			// Calling addHeadPack without an argument uses headPackPrefab's CarouselHeadPack.
			if (headPackPrefab && normals[i].characterID.ToLower() == headPackInsertBefore.ToLower())
			{
				//Insert a pack in the usual pack location
				headProcessCount++;
				addHeadPack();
			}

			// Every other pack whose appearBeforeHead matches this character is placed before it,
			// so several packs can come before the same head.
			for (int j = 0; j < headPacks.Length; j++)
			{
				if (headPacks[j].itemIdKey.ToLower() == "itempack_pigs")
				{
					continue;
				}
				if (normals[i].characterID.ToLower() == headPacks[j].appearBeforeHead.ToLower())
				{
					//Insert a pack in the usual pack location
					headProcessCount++;
					addHeadPack(headPacks[j]);
				}
			}
			
			headProcessCount++;
			addHead(normals[i]);
			numHeads++;
			// The check uses ">", so a batch ends at the eleventh counted slot. For example, with
			// two pig packs and both doublers the count is 4, and the seventh character brings it
			// to 11 and yields.
			if (headProcessCount > numberOfHeadsToProcessPerFrame)
			{
				headProcessCount = 0;
				yield return null;
			}
		}
		
		// Secrets are walked from the end, so they are added in reverse list order with the same
		// per-frame batching.
		for (int i = secrets.Count - 1; i >= 0; --i)
		{
			headProcessCount++;
			addHead(secrets[i]);

			if (headProcessCount > numberOfHeadsToProcessPerFrame)
			{
				headProcessCount = 0;
				yield return null;
			}
		}
		
		Debug.LogYellow("Num heads: "+numHeads);
		// Layout happens only once every slot is placed; the notification then tells listeners
		// that the carousel is complete.
		carouselSpacer.spaceObjects();
		nubbins.reorderNubbins();
		
		NotificationServer.instance.postNotification("spaceOutCharacterHeadBuildingDidComplete");
		
		

		yield break;
	}

	public void CheckForRedundantHeadPack()
	{
		//in case purchased with piggy bank
		if (itemIsBeingPurchased)
			return;
		
		//run once per frame: prevent repeat runs
		if (willCheckHeadPackItems)
			return;
		willCheckHeadPackItems = true;
		AnimationHelper.playOnNextFrame(this, () => { 
			// The flag is cleared first so calls made from now on can queue a fresh check.
			willCheckHeadPackItems = false;
			//look for any headpacks to remove
			for (int i = 0; i < headPacks.Length; i++)
			{
				string id = headPacks[i].itemIdKey;
				if (headPacksInCarousel.ContainsKey(id) && !ShouldShowHeadPack(id))
				{
					removeItemFromCarousel(id);
					headPacksInCarousel.Remove(id);  
				}
				else if (headPacksInCarousel.ContainsKey(id))
				{
					headPacksInCarousel[id].UpdateHeadPackDisplay();
				}
			}
		} );
	}
	
	public bool ShouldShowHeadPack()
	{
		// Checks the default pack described by headPackPrefab.
		CarouselHeadPack headPackSlot = headPackPrefab.GetComponent<CarouselHeadPack>();
		return ShouldShowHeadPack(headPackSlot.itemIdKey);
	}
	
	public bool ShouldShowHeadPack(string packID)
	{
		// Returns false when the pack item itself is unlocked, or when every listed item is
		// unlocked (an empty list included). It returns true as soon as one listed item is locked;
		// for example, a pack of A and B with only A unlocked returns true.
		List<string> packList = EconomyController.instance.itemsInPack(packID);
		// did we currently have all of the items?
		if (EconomyController.itemIsUnlocked(packID))
			return false;
		//check list items for unlock state
		for (int i = 0; i < packList.Count; i++)
		{
			if (!EconomyController.itemIsUnlocked(packList[i]))
			{
				return true;
			}
		}
		return false;
	}
	
	void addHeadPack(CarouselHeadPack packPrefab=null)
	{
		// Nothing is instantiated in PaxMode, when the pack is not worth showing, or when an item
		// named after the prefab's GameObject is unlocked.
		if (ConfigurationController.PaxMode)
			return;
		
		if (!packPrefab)
		{
			CarouselHeadPack packSlot = headPackPrefab.GetComponent<CarouselHeadPack>();
			packPrefab = packSlot;
		}

		if (!ShouldShowHeadPack(packPrefab.itemIdKey))
		{
			Debug.LogYellow("Already unlocked all head pack items - not showing pack in carousel");
			return;
		}

		if (EconomyController.itemIsUnlocked(packPrefab.name))
		{
			return;
		}
		// The new pack takes the spacer's next position, is recorded under its itemIdKey and joins
		// allItems, then refreshes its own display.
		CarouselItemSlot packHead = Instantiate(packPrefab);
		carouselSpacer.placeObject(packHead.gameObject);
		headPacksInCarousel[packPrefab.itemIdKey] = packHead;
		allItems.Add(packHead);
		packHead.UpdateHeadPackDisplay();
	}

	void addDoubler(CharacterMeta meta)
	{
		// Creates the doubler slot from doublerPrefab at the spacer's next position and attaches
		// the piggy meta.
		GameObject doublerObj = (GameObject)Instantiate(doublerPrefab);
		carouselSpacer.placeObject(doublerObj);
		CarouselItemSlot doubler = doublerObj.GetComponent<CarouselItemSlot>();
		doubler.attachHead(meta);
		allItems.Add(doubler);
	}

	void addTicketDoubler(CharacterMeta meta)
	{
		// Same as addDoubler but built from ticketDoublerPrefab.
		GameObject doublerObj = (GameObject)Instantiate(ticketDoublerPrefab);
		carouselSpacer.placeObject(doublerObj);
		CarouselItemSlot doubler = doublerObj.GetComponent<CarouselItemSlot>();
		doubler.attachHead(meta);
		allItems.Add(doubler);
	}

	/// new groups stuff
	void addHead(CharacterMeta meta)
	{
		// In group mode all slots for a character share one CarouselItemGroup, found by baseItemID
		// (the last match wins) or created and placed on first use. The normal slot is added and
		// names the group, then a gold slot follows when useGoldPilots is set. Without groups each
		// character gets its own itemPrefab instance. In both modes the normal slot goes into
		// allItems.
		CarouselItemSlot item;
		if (useItemGroups)
		{
			string itemKey = meta.characterID;
			
			CarouselItemGroup group = null;
			for (int i = 0; i < itemGroups.Count; i++)
			{
				if (itemGroups[i].baseItemID == itemKey)
				{
					group = itemGroups[i];
				}
			}
			
			if (!group)
			{
				GameObject groupObject = Instantiate(itemGroupPrefab) as GameObject;
				group = groupObject.GetComponent<CarouselItemGroup>();
				group.baseItemID = itemKey;
				
				itemGroups.Add(group);
				carouselSpacer.placeObject(group.gameObject);
			}
			
			item = group.AddSlot(meta, PilotVariant.Normal); 
			group.name = item.name;
			
			if (useGoldPilots)
			{
				AddGoldHead(meta);
			}
		}
		else
		{
			GameObject obj = (GameObject)Instantiate(itemPrefab);
			carouselSpacer.placeObject(obj);

			item = obj.GetComponent<CarouselItemSlot>();
			item.attachHead(meta);
		}
		allItems.Add(item);
	}
	
	public void AddGoldHead(CharacterMeta meta)
	{
		// Only acts in group mode and requires that addHead has already created the group for this
		// character ID; the gold variant slot also joins allItems.
		if (useItemGroups)
		{
			string itemKey = meta.characterID;
			
			CarouselItemGroup group = null;
			for (int i = 0; i < itemGroups.Count; i++)
			{
				if (itemGroups[i].baseItemID == itemKey)
				{
					group = itemGroups[i];
				}
			}
			
			CarouselItemSlot item = group.AddSlot(meta, PilotVariant.Gold);
			
			allItems.Add(item);
		}
	}
	
	public override void setBackdropForSlot(CarouselItemSlot theSlot)
	{
		if (specials == null) 
		{
			specials = SpecialCharacterController.instance;
		}

		// A group slot's baseItemKey is preferred, and itemIdKey is used when it is empty, so a
		// slot's backdrop is looked up by its base character where one is set.
		string key = theSlot.baseItemKey;
		if (string.IsNullOrEmpty(theSlot.baseItemKey))
		{
			key = theSlot.itemIdKey;
		}

		string texName = specials.backdropForCharacter(key);

		// Secret slots show secretTextureName instead of the character backdrop, unless they are
		// gold variants.
		if (theSlot.defaultState == CarouselItemState.secret && !theSlot.isGoldVariant)
		{
			setBackdropTextureWithID(secretTextureName);
		}
		else
		{
			setBackdropTextureWithID(texName);
		}
 	}
	
	
	//notifications
	void unlockCharacterNotification(object note)
	{
		unlockItem(PilotVariant.Normal);
	}
	
	void unlockGoldCharacterNotification(object note)
	{
		Debug.LogChatreuse("CharacterSelectionController.unlockGoldCharacterNotification");
		// The payload must be a boxed bool saying whether the unlock came from a purchase; any
		// other payload makes this cast throw.
		bool wasPurchase = (bool)note;
		unlockItem(PilotVariant.Gold, wasPurchase);
	}


	void unlockSecretCharacterNotification(object note)
	{
		// The payload is the secret character ID. It is unlocked and shown, and the banner panel
		// opens 0.3 seconds later.
		string secretID = note as string;
		EconomyController.unlockItem(secretID);
		show(secretID, false);
		AnimationHelper.playAfterDelay(this, .3f, ()=>{
			GameController.instance.menuController.showPanelWithName("SecretUnlockBanner");
		});
	}

	void unlockNewCharacterNotification(object note)
	{
		// Every unlocked entry in allItems is counted, including packs and gold variants, and the
		// total is passed to chooseNewPrizeCharacter.
		int unlockedCharacters = 0;
		for (int i = 0; i < allItems.Count; i++)
		{
			if (allItems[i].isUnlocked())
			{
				unlockedCharacters++;
			}
		}

		string secretID = SpecialCharacterController.instance.chooseNewPrizeCharacter(unlockedCharacters);

		EconomyController.unlockItem(secretID);
		show(secretID, false);
	}
	
	public override void buyButtonWasPressed()
	{
		purchaseItem(currentSelection);
	}
	
	public override void showPanels()
	{	
		GameController.instance.showPanelWithName("CoinsPanel");
		GameController.instance.showPanelWithName("TicketsPanel");
		GameController.instance.showPanelWithName("CharacterSelectBackButton");
		GameController.instance.showPanelWithName("CharacterSelectName");
		GameController.instance.showPanelWithName("CharacterSelectButtons");
		
		showWinAPrizeInCarouselButton();

		GameController.instance.showPanelWithName("CharacterSelectionWorldBanner");
	}
	
	public override void infoButtonWasPressed()
	{
		currentSelection.infoButtonWasPressed(this);
	}
	
	public override void infoActionButtonWasPressed()
	{
		currentSelection.infoActionButtonWasPressed(this);
	}

	public override void infoActionBackButtonWasPressed()
	{
		currentSelection.infoActionBackButtonWasPressed(this);
	}
	
	public void tryoutCharacter(string itemID)
	{
		NotificationServer.instance.postNotification("PlayerHeadWillChangeNotification", itemID);
		GameController.instance.tryCharacter(itemID);
		GameController.instance.showFitOutScreen(true);
	}

	public override void linkButtonWasPressed() 
	{
		if (currentSelection.externalURLKey != null && currentSelection.externalURLKey.Length > 0)
		{
			string urlString = EnvironmentController.stringForKey(currentSelection.externalURLKey);

			if (urlString.StartsWith("itms-apps"))
			{
				Debug.LogBlue("[URL] Open: "+urlString);
				Application.OpenURL(urlString);
			} 
			else 
			{
				if (!urlString.StartsWith("http"))
				{
					urlString = "http://"+urlString;
				}
				Debug.LogBlue("[URL] Open: "+urlString);
				Application.OpenURL(urlString);
			}

		}
	}
	
	
	public override void playButtonWasPressed()
	{
		//just play
		if (currentSelection.isUnlocked())
		{
			NotificationServer.instance.postNotification("PlayerHeadWillChangeNotification", currentSelection.itemIdKey);
			EconomyController.setPlayerStringForKey("character selected", currentSelection.itemIdKey);
			GameController.instance.currentCharacterKey = EconomyController.playerStringForKey("character selected");
		}
		hide(true);
		//let character selection go. 
		AnimationHelper.playAfterDelay(this, .2f, ()=>
		{
			// Disabling waits 0.2 seconds after hide starts.
			enableVendingController(false);
			inputControl.gameObject.SetActive(false);
		});
	}
	
	public override void enableVendingController(bool state)
	{
		base.enableVendingController(state);
		// The nubbins follow the controller's enabled state.
		nubbins.gameObject.SetActive(state);
	}
	
	// Update the displayed player
	public void updateCharacterHead(object note)
	{
		//get current character key
		string headKey = GameController.instance.currentCharacterKey;
		Debug.LogPink("headKey = "+headKey);

		if (EnvironmentController.boolForKey("developmentBuild"))
		{
			DebugStatusController.pushConsoleHead(headKey);
			DebugStatusController.pushConsoleLine("[CHARACTER] headKey: "+headKey);
		}
		
		// The method stops on a null key or on a key with no carousel slot. Otherwise the key is
		// lowercased before the head swap and the stats update.
		if (headKey == null)
		{
			return;
		}
		
		//check if character exists
		if (!idIsValid(headKey)) 
		{
			Debug.Log("Head key was not valid");
			return;
		}

		string idKey = headKey.ToLower();

		setHeadWithKey(idKey);
		
		//update character stats
		if (specials == null)
		{
			specials = SpecialCharacterController.instance;
		}
		specials.characterDidChange(idKey);
		
	}
	
	public void clearOldHead()
	{
		// Returns when there is no swapper. Otherwise it stops and clears the animation, then
		// destroys every child of headMount. The children are copied into a list first so
		// destroying them does not disturb enumeration. DestroyImmediate is used outside play mode
		// because Destroy only works while playing.
		if(GameController.instance.player.swapper == null)
		{
			//get out of this crazy method
			return;
		}

		GameController.instance.player.swapper.stopAnimation();
		GameController.instance.player.swapper.clearFrames();

		List<Transform> destroyList = new List<Transform>();

		foreach (Transform kid in GameController.instance.player.headMount)
		{
			destroyList.Add(kid);
		}

		foreach (Transform kid in destroyList)
		{
			if (Application.isPlaying)
			{
				Destroy(kid.gameObject);
			}
			else
			{
				DestroyImmediate(kid.gameObject);
			}
		}
	}
	
	public bool idIsValid(string headKey)
	{
		if (headKey == null) return false;
		// A key is valid exactly when slotForID finds a slot for it.
		CarouselItemSlot item = slotForID(headKey);
	 
		if (item == null)
		{
			return false;
		}

		return true;
	}
	
	public void moveToBlock(string blockID)
	{
		// Slews to the first slot in allItems whose characterBlock matches case-insensitively;
		// when none matches, nothing happens.
		string destinationID = blockID.ToLower();

		for (int i = 0; i < allItems.Count; i++)
		{
			if (allItems[i].headMeta.characterBlock.ToLower() == destinationID)
			{
				inputControl.slewToKid(allItems[i].gameObject);
				break;
			}
		}
	}
	
	public void setHeadWithKey(string headKey)
	{
		bool isGoldPig = false;
		// Keys ending in "_gold" mark a gold pilot, and the suffix is stripped for non-piggy IDs
		// so the normal model is fetched: "abc_gold" becomes "abc". "goodguy_piggy_gold" keeps its
		// suffix and uses goldPiggyHeadPrefab.
		if (headKey.EndsWith("_gold"))
		{
			isGoldPig = true;
			if (!headKey.Contains("goodguy_piggy"))
			{
				headKey = headKey.Remove(headKey.Length - "_gold".Length);
			}
		}
		
		GameObject newHead;
		if (headKey == "goodguy_piggy_gold")
		{
			newHead = Instantiate(goldPiggyHeadPrefab) as GameObject;
		}
		else
		{
			newHead = ObjectFactory.instance.pooledObject(headKey);
		}
		
		// When no head object is found, "goodguy_random" is stored as the selection and
		// updateCharacterHead runs the whole swap again with it.
		if (newHead == null)
		{
			Debug.Log("New head was null. Updating with the random character");
			
			GameController.instance.currentCharacterKey = "goodguy_random";
			EconomyController.setPlayerStringForKey("character selected", GameController.instance.currentCharacterKey);
			updateCharacterHead(null);
			
			return;
		}

		GameController.instance.player.resetHead();
		clearOldHead();

		// The head mount is detached and its world rotation zeroed while the new head is parented
		// and given zero local position and unit scale. The mount's parent, local position and
		// local rotation are then restored.
		Transform paramParent = GameController.instance.player.headMount;
		Vector3 prevEuler = paramParent.localEulerAngles;
		Transform prevTrans = paramParent.parent;
		Vector3 prevPosition = paramParent.localPosition;
		
		paramParent.SetParent( null );
		paramParent.eulerAngles = Vector3.zero;
		
		newHead.transform.SetParent(paramParent);
		newHead.transform.localPosition = Vector3.zero;
		newHead.transform.localScale = Vector3.one;
		
		paramParent.SetParent (prevTrans);
		paramParent.localPosition = prevPosition;
		paramParent.localEulerAngles = prevEuler;
		
		PlayerController player = GameController.instance.player;
		player.usingGoldPilot = isGoldPig;
		player.swapper = newHead.GetComponentInChildren<ModelSwapAnimation>();
		Material material = player.swapper.getFirstMaterial();
		// Gold pilots use goldMaterial from itemPrefab's slot instead of the model's first
		// material. The material is applied to every frame before prepModels and startAnimation.
		if (isGoldPig)
		{
			material = itemPrefab.GetComponent<CarouselItemSlot>().goldMaterial;
		}
		player.swapper.changeMaterialOnAllFrames(material);
		player.swapper.prepModels();
		player.swapper.startAnimation();
		player.SetGoldSparkles(isGoldPig);
		
		Debug.Log("CharacterSelectionController.setHeadWithKey() complete");
	}
	
	public void showPrizesFromCharacterSelector()
	{
		showPrizesFromItemSelector();
	}

	public void debugUnlockAllNonSecretCharacters()
	{
		// Unlocks every purchasable character except the two piggy doublers.
		List<CharacterMeta> purchaseheadMetas = allPurchaseableCharacters();
		for (int i = 0; i < purchaseheadMetas.Count; i++)
		{
			string key = purchaseheadMetas[i].characterID;
			//skip doublers
			if (key == "goodguy_piggy")
				continue;
			if (key == "goodguy_piggy_gold")
				continue;
			EconomyController.unlockItem(key);
		}
	}

	
	public List<CharacterMeta> allPurchaseableCharacters()
	{
		if (specials == null) 
		{
			specials = SpecialCharacterController.instance;
		}
		
		// Keeps the orderedCharacters order and includes only characters whose canBePurchased
		// returns true.
		List<CharacterMeta> metaArray = new List<CharacterMeta>();
		for (int i = 0; i < specials.orderedCharacters.Count; i++)
		{
			if (specials.orderedCharacters[i].canBePurchased())
			{
				metaArray.Add(specials.orderedCharacters[i]);
			}
		}
		
		return metaArray;
	}
	
	public List<CharacterMeta> allCharactersToOffer() 
	{
		if (specials == null) 
		{
			specials = SpecialCharacterController.instance;
		}

		List<CharacterMeta> metaArray = new List<CharacterMeta>();
		for (int i = 0; i < specials.orderedCharacters.Count; i++)
		{
			// Same filter as allPurchaseableCharacters, and characters that are already unlocked
			// are skipped as well.
			if (!specials.orderedCharacters[i].canBePurchased()) continue;
			if (EconomyController.itemIsUnlocked(specials.orderedCharacters[i].characterID)) continue;
			metaArray.Add(specials.orderedCharacters[i]);
		}
		
		return metaArray;
	}

	void setupItemPack()
	{
		// Without headPackPrefab this does nothing; otherwise the default pack's block is worked
		// out from headPackInsertBefore.
		if (!headPackPrefab)
		{
			return;
		}
		CarouselHeadPack packSlot = headPackPrefab.GetComponent<CarouselHeadPack>();
		packSlot.workOutCharacterBlock(headPackInsertBefore);
	}
}
