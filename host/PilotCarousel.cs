using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The pilot carousel's scene data: the carousels' camera and input layer, the capture on the canvas, the terrain
// nubbins, the pilot groups, the doubler and pilot pack slots; the select/info/link/buy/share buttons, the info panels,
// the detail page, the purchase, upsell and try-out panels, the share camera and its polaroid banner; Sky Dog's selfie
// special and its polaroid banner.
public static class PilotCarousel
{
	public const int carouselLayer = 14;
	// The character blocks of the shipped configuration (setCharacterBlock), one terrain nubbin each.
	public static readonly string[] blocks = { "originalpack", "skypack" };

	static Button button(string panel, string name, UnityAction onClick) => UiBuilder.Button(name, Ui.panels[panel].transform, onClick);

	// A panel the code shows by a name the shared list lacks.
	static PanelMover panel(string name)
	{
		PanelMover mover = UiBuilder.Panel(name, Ui.panels["CarouselEventDrop"].transform.parent);
		Ui.panels[name] = mover;
		return mover;
	}

	// Both carousels: the camera 14 units before the slots (the neighbours show at the sides), which with the backdrop behind them are on the layer the input raycasts.
	public static void Rig(VendingItemController vending)
	{
		Camera cam = vending.itemSelectionCamera;
		cam.transform.localPosition = new Vector3(0, 0, -14);
		cam.fieldOfView = 50;
		cam.nearClipPlane = 0.3f;
		cam.farClipPlane = 20;
		// A shown slot's geometry moves to the vending root: three levels above a slot, four above a slot in a group.
		vending.selectionRoot.transform.SetParent(Scenes.Obj("carousel", vending.transform).transform, false);
		GameObject backdrop = vending.backdropRenderer.gameObject;
		backdrop.transform.localPosition = new Vector3(0, 0, 4);
		backdrop.AddComponent<BoxCollider>().size = new Vector3(40, 20, 0.1f);
		backdrop.layer = carouselLayer;
		CarouselInputHandler input = vending.inputControl;
		input.inputMask = 1 << carouselLayer;
		input.dragThresholdScreenPercentage = 0.02f;
		input.stopDriftVelocityScreenPercentage = 0.005f;
		input.easeOutCurve = AnimationCurve.Linear(0, 0.5f, 1, 0);
		input.snapTime = 0.1f;
		input.stickSensitivity = 8;
		input.stickPowerCurve = 2;
		input.arcadeStickSpeed = 6;
		input.arcadeStickAcceleration = 6;
	}

	// The pilots: a group per pilot (normal and gold), the nubbin row above them, the pilot heads' information.
	public static void Pilots(CharacterSelectionController characters, ObjectFactory factory)
	{
		characters.inputControl.terrainParent = characters.nubbins.transform;
		characters.nubbins.transform.localPosition = new Vector3(0, 3.5f, 0);
		characters.nubbins.nubbinSpacer.horizontalSpace = 1.5f;
		foreach (string block in blocks)
		{
			TerrainNubbin nubbin = Scenes.Add<TerrainNubbin>("TerrainNub_" + block, characters.nubbins.transform);
			nubbin.characterPackID = block;
			nubbin.floaty = Scenes.Add<BBFloaty>("floaty", nubbin.transform);
			nubbin.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 1.5f;
			nubbin.gameObject.layer = carouselLayer;
		}
		characters.useItemGroups = true;
		characters.useGoldPilots = true;
		CarouselItemGroup group = Scenes.Prefab("CharacterGroup").AddComponent<CarouselItemGroup>();
		group.gameObject.layer = carouselLayer;
		group.itemPrefab = characters.itemPrefab.GetComponent<CarouselItemSlot>();
		group.idleVariantPlacement = new CarouselItemGroup.Placement { position = new Vector3(0.8f, 0.5f, 0.8f), scale = Vector3.one * 0.5f, spacing = new Vector3(0.3f, 0, 0.3f) };
		group.shownVariantPlacement = new CarouselItemGroup.Placement { position = new Vector3(1.4f, 0.5f, -1.1f), scale = Vector3.one * 0.6f, spacing = new Vector3(0.5f, 0, 0) };
		characters.itemGroupPrefab = group.gameObject;

		Pool.heads[0].AddComponent<SpecialCharacterInformation>().externalURLKey = "captain_cat_url";
		GameObject penguin = Pool.head("goodguy_penguin");
		penguin.AddComponent<SpecialCharacterInformation>().unlockedInfoKey = "goodguy_penguin_info";
		factory.prefabLists[0].prefabs.Add(penguin);
		characters.geometryPrefabs.prefabs.Add(penguin);

		// The doublers, slots of their own at the front, with their pilots' heads (the ticket doubler's gold piggy is
		// instantiated by its slot and for its flights, pooled for the offer banners).
		GameObject[] piggies = { Pool.head("goodguy_piggy"), Pool.head("goodguy_piggy_gold") };
		foreach (GameObject head in piggies)
		{
			head.AddComponent<SpecialCharacterInformation>().secretInfoKey = head.name + "_info";
			factory.prefabLists[0].prefabs.Add(head);
			characters.geometryPrefabs.prefabs.Add(head);
		}
		characters.doublerPrefab = Carousels.Slot<CarouselCoinDoubler>("CarouselCoinDoubler").gameObject;
		CarouselTicketDoubler ticketDoubler = Carousels.Slot<CarouselTicketDoubler>("CarouselTicketDoubler");
		ticketDoubler.goldPiggyPrefab = characters.goldPiggyHeadPrefab = piggies[1];
		characters.ticketDoublerPrefab = ticketDoubler.gameObject;

		// The pilot pack's slot, placed by headPacks before Polar Penguin (the default pack's insert-before pilot isn't
		// shipped, so it is placed once). Shown for information: its info panel's buy asks the store for the pack.
		CarouselHeadPack pack = Carousels.Slot<CarouselHeadPack>("CarouselHeadPack");
		pack.itemIdKey = "itempack_pilots_01";
		pack.appearBeforeHead = "goodguy_penguin";
		pack.defaultState = CarouselItemState.info;
		// What the serializer gives the slot: a blank meta, here with the block of the pilot it stands before.
		pack.headMeta = (CharacterMeta)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CharacterMeta));
		pack.headMeta.characterBlock = blocks[1];
		characters.headPackPrefab = pack.gameObject;
		characters.headPacks = new[] { pack };

		// Sky Dog's selfie special, started by SpecialCharacterController while the pilot is chosen: the camera in its
		// head (off until the first selfie) photographs it in a run for MiniPolaroidBanner.
		GameObject selfies = Scenes.Obj("SelfieSpecial", characters.specials.transform);
		selfies.AddComponent<SpecialCharacter>().characterID = "goodguy_dog";
		selfies.AddComponent<SelfieCatCameraController>();
		Scenes.Obj("selfieCam", Pool.heads.Find(h => h.name == "goodguy_dog").transform).AddComponent<Camera>().gameObject.SetActive(false);
	}

	public static void Build(MenuController menu, CharacterSelectionController characters)
	{
		// The carousel's event drop: a full-screen capture whose pointer events go to the shown carousel's input.
		PanelMover drop = Ui.panels["CarouselEventDrop"];
		drop.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		drop.gameObject.AddComponent<Image>();
		drop.gameObject.AddComponent<CarouselUIInputCapture>().myRect = drop.GetComponent<RectTransform>();

		// The selected pilot's buttons and labels.
		Transform buttons = Ui.panels["CharacterSelectButtons"].transform;
		characters.playButton = buttons.Find("PlayButton").gameObject;
		characters.buyButton = button("CharacterSelectButtons", "BuyButton", characters.buyButtonWasPressed).gameObject;
		characters.infoButton = button("CharacterSelectButtons", "InfoButton", characters.infoButtonWasPressed).gameObject;
		characters.linkButton = button("CharacterSelectButtons", "LinkButton", characters.linkButtonWasPressed).gameObject;
		characters.lockButton = UiBuilder.Node("LockIcon", buttons);
		characters.lockButton.AddComponent<Image>();
		characters.priceLabel.transform.SetParent(characters.buyButton.transform, false);
		characters.itemNameLabel.transform.SetParent(Ui.panels["CharacterSelectName"].transform, false);
		characters.itemInfoLabel.transform.SetParent(Ui.panels["CharacterSelectName"].transform, false);
		characters.creditsLabel.transform.SetParent(Ui.panels["InfoPanelBackButton"].transform, false);
		// Opening the carousel first takes out a pilot pack whose pilots are all owned by now (the slots are lined up
		// anew), then moves to the chosen pilot.
		Button pilotButton = Ui.panels["FitoutPlay"].transform.Find("PilotButton").GetComponent<Button>();
		pilotButton.onClick.RemoveAllListeners();
		pilotButton.onClick.AddListener(characters.CheckForRedundantHeadPack);
		pilotButton.onClick.AddListener(characters.showButtonWasPressed);
		button("InfoPanelBackButton", "InfoBack", characters.infoActionBackButtonWasPressed);
		// The info panels of the doublers and the pilot pack: what the slot is, and its buy (the slot's info action).
		foreach (string[] info in new[] { new[] { "CoinDoublerInfoPanel", "goodguy_piggy_info", "BuyCoinDoubler" },
			new[] { "TicketDoublerInfoPanel", "goodguy_piggy_gold_info", "BuyTicketDoubler" }, new[] { "NewPilotInfoPanel", "itempack_pilots_01_info", "BuyPilotPackInfo" } })
		{
			UiBuilder.Text(info[0] + "Text", Ui.panels[info[0]].transform).gameObject.AddComponent<LocalizedUIText>().key = info[1];
			button(info[0], info[2], characters.infoActionButtonWasPressed);
		}
		button("PurchaseErrorPanel", "PurchaseErrorBack", () => {
			GameController.instance.hidePanelWithName("PurchaseErrorPanel");
			GameController.instance.hidePanelWithName("darkDrop");
		});

		// The pilot detail page, opened from the unlock display's pilot name.
		PanelMover detail = Ui.panels["CharacterDetailButtons"];
		CharacterDetailButtons detailButtons = Inspector.Leaves(detail.gameObject.AddComponent<CharacterDetailButtons>());
		button("CharacterDetailButtons", "CharacterDetailBack", detailButtons.goBack);
		button("CharacterDetailButtons", "CharacterDetailPlay", detailButtons.playButtonWasPressed);
		button("UnlockDisplayButtons", "UnlockPilotName", Object.FindObjectOfType<UnlockDisplayController>().characterNameButtonWasPressed);

		// Sharing the chosen pilot: the button on the carousel and its forms on the detail and unlock pages play with
		// the pilot, then the share camera's photo shows on the CareShareBanner polaroid.
		CarouselShareButton share = buttons.gameObject.AddComponent<CarouselShareButton>();
		share.shareButtonObject = characters.shareButton = button("CharacterSelectButtons", "CarouselShareButton", share.shareButtonWasPressed).gameObject;
		CarouselShareButton fromDetail = detail.gameObject.AddComponent<CarouselShareButton>();
		fromDetail.alwaysActivate = true;
		fromDetail.shareButtonObject = button("CharacterDetailButtons", "CarouselShareFromDetail", fromDetail.shareButtonWasPressedFromDetailPage).gameObject;
		CarouselShareButton fromUnlock = Ui.panels["UnlockDisplayButtons"].gameObject.AddComponent<CarouselShareButton>();
		fromUnlock.alwaysActivate = true;
		fromUnlock.shareButtonObject = button("UnlockDisplayButtons", "CarouselShareFromUnlock", fromUnlock.shareButtonWasPressedFromUnlockPage).gameObject;
		CarouselShareCameraController shareCamera = Scenes.Add<CarouselShareCameraController>("CarouselShareCamera", characters.transform);
		shareCamera.shareCam = Scenes.Add<Camera>("shareCam", shareCamera.transform);
		shareCamera.shareCam.transform.localPosition = new Vector3(0, 0.5f, -8);
		shareCamera.shareCam.enabled = false;
		PanelMover banner = Ui.panels["CareShareBanner"];
		CareShareBanner care = banner.gameObject.AddComponent<CareShareBanner>();
		care.sharePolaroid = Inspector.Leaves(banner.gameObject.AddComponent<SharePolariod>());
		shareCamera.shareLabel = care.sharePolaroid.caption;
		shareCamera.shareProgressLabel = UiBuilder.Text("ShareProgress", banner.transform);
		button("CareShareBanner", "ShareCarouselPolaroid", () => menu.shareThisPolaroid(care.sharePolaroid));
		button("CareShareBanner", "CareShareBack", () => GameController.instance.hidePanelWithName("CareShareBanner"));
		PanelMover selfieBanner = Ui.panels["MiniPolaroidBanner"];
		selfieBanner.gameObject.AddComponent<MiniPolaroidBanner>().sharePolaroid = Inspector.Leaves(selfieBanner.gameObject.AddComponent<SharePolariod>());

		// The head renderer the offer banners show a pilot with.
		Inspector.Leaves(Scenes.Add<HeadDisplayRenderer>("HeadDisplayRenderer", characters.transform.parent), "headPrefab");

		// Buying the pilot being tried (game-over "buy the try" banners) and trying a locked pilot (a tutorial step).
		for (int i = 0; i < 3; i++)
		{
			CharacterPurchasePanel buy = Inspector.Leaves(Ui.panels["GameOverBuyTheTry_" + i].gameObject.AddComponent<CharacterPurchasePanel>());
			buy.useTryCharacter = true;
			button("GameOverBuyTheTry_" + i, "BuyTheTry", buy.purchaseCharacter);
		}
		CharacterTryOutPanel tryOut = Inspector.Leaves(panel("TryCharacterPanel").gameObject.AddComponent<CharacterTryOutPanel>());
		tryOut.menuController = menu;
		button("TryCharacterPanel", "TryCharacter", tryOut.tryCharacter);

		// The pack upsells UpsellController shows.
		UpsellController upsell = Inspector.Leaves(Scenes.Add<UpsellController>("UpsellController", characters.transform.parent));
		upsell.starterItemKey = StarterPackPanel.starterPackKey;
		upsell.upsellItemKey = "itempack_pilots_01";
		PanelMover starter = panel("StarterPackUpsell");
		starter.gameObject.AddComponent<StarterPackPanel>();
		UpsellStarterBanner starterBanner = Inspector.Leaves(starter.gameObject.AddComponent<UpsellStarterBanner>(), "infoButton");
		starterBanner.itemKey = upsell.starterItemKey;
		starterBanner.infoButton = button("StarterPackUpsell", "StarterPackInfo", starterBanner.infoButtonWasPressed).gameObject;
		button("StarterPackUpsell", "BuyStarterPack", starterBanner.buyPackWasPressed);
		button("StarterPackUpsell", "SkipStarterPack", starterBanner.skipPackWasPressed);
		UpsellBanner pilotBanner = Inspector.Leaves(panel("NewPilotPackUpsell").gameObject.AddComponent<UpsellBanner>());
		pilotBanner.itemKey = upsell.upsellItemKey;
		button("NewPilotPackUpsell", "BuyPilotPack", pilotBanner.buyPackWasPressed);
		button("NewPilotPackUpsell", "SkipPilotPack", pilotBanner.skipPackWasPressed);
	}
}
