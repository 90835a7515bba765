/*
 * Plays the game unattended by repeatedly checking which UI panel is showing and answering with a
 * simulated button press, a wait, or a faked drag on the touch controls. checkForNextEvent is the
 * dispatcher: it tries each panel handler in a fixed order, and the first one that matches acts.
 * Each handler keeps the loop going, either through waitAndCheck or through pressButton, whose
 * completion calls waitAndCheck. Fake touches are written into the TouchEventCollector as
 * normalized positions scaled to pixels, and a finger puppet mirrors them on the canvas. The stop
 * paths cancel the loop with StopAllCoroutines, then call fingerUp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ellavex;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameAutoplayer : MonoBehaviour {

	public TouchEventCollector eventCollector;
	public RectTransform mainRootCanvas;

	public GameObject puppetHolder;

	public Health playerHealth;
	public PanelHelper panels;

	/// <summary>
	/// Normalized (0..1) screen position where startGameplay first puts the finger down; it also
	/// seeds lastDown.
	/// </summary>
	public Vector2 shipCenter;
	public Vector2 playButton;

	public CharacterSelectionController characters;
	public SlotItemController items;

	public RectTransform fingerPuppet;

	/// <summary>
	/// Lets fingerDown send touchDown only on the first contact and pointerDidMove afterwards;
	/// fingerUp clears it.
	/// </summary>
	private bool fingerIsDown = false;

	private static GameAutoplayer sharedInstance = null;
	/// <summary>
	/// Looks the component up once with FindObjectOfType and caches it; if none exists, it logs an
	/// error and returns null, so it retries on the next access.
	/// </summary>
	public static GameAutoplayer instance{
		get{
			if(sharedInstance == null){
				sharedInstance = FindObjectOfType<GameAutoplayer>();
				if(sharedInstance == null){
					MDebug.LogError("Could not locate a GameAutoplayer object. You have to have exactly one GameAutoplayer in the scene.");
					return null;
				}
			}
			return sharedInstance;
		}
	}

	/// <summary>
	/// Set by startHeadSpam; makes checkForNextEvent take shortcuts on the fitout and
	/// character-select panels before the normal handlers.
	/// </summary>
	private bool headSpam = false;

	private bool hasRunConfig = false;

	public float menuChance = 0.65f;
	public float playChance = 0.45f;

	/// <summary>
	/// The backquote key stops the loop: it drops the game-over observer, cancels the scheduled
	/// callbacks, and lifts the fake finger.
	/// </summary>
	public void Update(){
		if(Input.GetKeyDown(KeyCode.BackQuote)){
			MDebug.LogGreen("[AUTOPLAYER] Manually deactivating autoplayer with [`] key...");
			NotificationServer.instance.removeObserver(this.gameObject, "GameOverNotification");
			StopAllCoroutines();
			fingerUp();
		}
	}
	public void startHeadSpam(){
		EconomyController.unlockEverything();
		headSpam = true;
	}
	/// <summary>
	/// Handler order is the priority when several panels show at once, and panels.handleAutoPlay
	/// gets the first chance. None of these calls schedules directly; each handler that returns
	/// true has already arranged the next check.
	/// </summary>
	public void checkForNextEvent(){
		MDebug.LogGreen("[AUTOPLAYER] checking for next event...");

			if(panels.handleAutoPlay())
				return;

			// In head-spam mode the fitout panel presses PilotButton after 2 s instead of using
			// the loot table. Character select moves to a random character one time in five, then
			// presses PlayButton.
			if(headSpam){
				if(panels.panelIsShowing("FitoutPlay")){
					AnimationHelper.playAfterDelay(this, 2.0f, ()=>{
						pressButtonWithName("PilotButton");
					});
					return;
				}else if(panels.panelIsShowing("CharacterSelectBackButton")){
					MDebug.LogGreen("[AUTOPLAYER] Found characters... ");
					if(UnityEngine.Random.value < 0.2f)
						characters.moveToRandomItem();
					pressButtonWithName("PlayButton");
					return;
				} 
			}

			
			if(handleLoadScreen())
				return;
			if(handleFakeAdScreen())
				return;
			if(handleContinueScreen())
				return;
			if(handleContinueNoTouchScreen())
				return;
			if(handleFitoutScreen())
				return;
			
			if(handleOptionsMenu())
				return;
			if(handleItemsMenu())
				return;
			if(handleDetailScreen())
				return;
			if(handleUnlockMenu())
				return;
			if(handleCharacterMenu())
				return;
			if(handleInfoPanelShop())
				return;
			if(handleCreditsMenu())
				return;
			if(handleOtherPrizeMenu())
				return;
			if(handleBoostMenu())
				return;
			if(handlePrizeMenu())
				return;
			if(handlePauseScreen())
				return;
			if(handleGameOverMenu())
				return;
			if(handleCoinShop())
				return;
			if(handleLanguageMenu())
				return;
			if(handleFreeGiftMenu())
				return;
			if(handleDeathPhotos())
				return;
			if(handleCharacterCreditsPanel())
				return;

			// No known panel matched, so the check is treated as live gameplay.
			MDebug.LogGreen("[AUTOPLAYER] nothing special, just drag around a bit...");
			fakePlay();
			
	}
	public void waitAndCheck(){
		waitAndCheck(1f);
	}
	/// <summary>
	/// In PaxMode with the object inactive, it returns without scheduling, which ends the loop.
	/// Otherwise it lifts the finger first, so a new touch starts cleanly at the next check.
	/// </summary>
	public void waitAndCheck(float time){
		MDebug.LogGreen("[AUTOPLAYER] Fake finger up and wait ...");
		if(ConfigurationController.PaxMode && !gameObject.activeSelf)
			return;
		
		fingerUp();
		AnimationHelper.playAfterDelay(this, time, ()=>{
			checkForNextEvent();
		});
	}
	public bool handleLoadScreen(){
		if(!panels.panelIsShowing("PregameLoadScreen"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found Pre Game Load...");
		// Waits longer than the 1 s default while the load screen is up.
		waitAndCheck(1.75f);
		return true;
	}
	public bool handleCharacterCreditsPanel(){
		if(!panels.panelIsShowing("CharacterCreditsPanel"))
			return false;
		MDebug.LogGreen("[AUTOPLAYER] Found CharacterCreditsPanel...");
		pressButtonWithName("creditsCloseButton");
		return true;
	}
	public bool handleCoinShop(){
		if(!panels.panelIsShowing("CoinShopTitle"))
			return false;
		MDebug.LogGreen("[AUTOPLAYER] Found Coin shop...");
		// 40% of the time a weighted random button, otherwise back out of the shop.
		if(UnityEngine.Random.value < 0.4f)
			pressRandomButton();
		else
			pressButtonWithName("CoinShopBack");
		return true;
	}
	public bool handleInfoPanelShop(){
		if(!panels.panelIsShowing("InfoPanelBackButton"))
			return false;
		MDebug.LogGreen("[AUTOPLAYER] Found Info panel...");
		pressRandomButton();
		return true;
	}
	public bool handlePauseScreen(){
		if(!panels.panelIsShowing("PausedGamePanel"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found Paused Game!");
		// Unpauses through the menu controller rather than a UI button, then rechecks after the
		// default 1 s.
		GameController.instance.menuController.unpauseGame();
		waitAndCheck();
		return true;
	}

	public bool handleContinueNoTouchScreen(){
		if(!panels.panelIsShowing("ContinueBannerNoTouch"))
			return false;
		MDebug.LogGreen("[AUTOPLAYER] Found ContinueBannerNoTouch!");
		pressRandomButton();
		return true;
	}
	public bool handleContinueScreen(){
		if(!panels.panelIsShowing("ContinueBanner"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found Continue!");
		pressRandomButton();
		return true;
	}
	public bool handleFakeAdScreen(){
		if(!panels.panelIsShowing("fakeAdPanel"))
			return false;
		MDebug.LogGreen("[AUTOPLAYER] Found Fake Ad, just wait a bit");
		waitAndCheck();
		return true;
	}
	public bool handleFitoutScreen(){
		if(!panels.panelIsShowing("FitoutPlay"))
			return false;
		MDebug.LogGreen("[AUTOPLAYER] Found fitout... wait; then start game");
		// After 2 s, the loot table yields either the keyword "startgame", which begins gameplay,
		// or a button name to press. Both paths continue the loop: through fakePlay or through
		// pressButton.
		AnimationHelper.playAfterDelay(this, 2f, ()=>{
			string buttonName = LootDropTableController.instance.dropLoot("autoplay_fitout_button_table", null);
			if(buttonName == "startgame"){
				startGameplay();
			}else{
				pressButtonWithName(buttonName);
			}
		});
		return true;
	}
	public bool handleGameOverMenu(){
		if(!panels.panelIsShowing("GameOverMenu"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found gameover... ");
		// PaxMode always restarts; otherwise it is a coin flip between a random button and
		// Restart.
		if(UnityEngine.Random.value < 0.5f && !ConfigurationController.PaxMode)
			pressRandomButton();
		else
			pressButtonWithName("Restart");
		return true;
	}
	public bool handleFreeGiftMenu(){
		if(!panels.panelIsShowing("FreeGiftButtons"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found free gift... ");
		pressRandomButton();
		return true;
	}

	public bool handleShareScreen(){
		if(!panels.panelIsShowing("DeathPolaroidBanner"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found DeathPolaroidBanner... ");
		pressRandomButton();
		return true;
	}

	public bool handleLanguageMenu(){
		if(!panels.panelIsShowing("LanguageBackButton"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found languages... ");
		pressButtonWithName("LanguageBack");
		return true;
	}

	public bool handleOptionsMenu(){
		if(!panels.panelIsShowing("OptionsBackButton"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found options... ");
		if(UnityEngine.Random.value < 0.5f)
			pressRandomButton();
		else
			pressButtonWithName("backbutton");
		return true;
	}
	public bool handleDeathPhotos(){
		if(panels.panelIsShowing("SkipDeathPhoto") || panels.panelIsShowing("SkipDeathPhotoHighScore")){
			MDebug.LogGreen("[AUTOPLAYER] Found death photos... ");
			pressButtonWithName("skip");
			return true;
		}
		return false;
	}

	public bool handleBoostMenu(){
		if(!panels.panelIsShowing("ItemSelectFromBoostBackButton"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found boosts... ");
		pressRandomButton();
		return true;
	}
	public bool handleItemsMenu(){
		if(!panels.panelIsShowing("ItemSelectPanelName"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found items... ");
		// Scrolls the item selector first, so the button chosen afterwards acts on a random item;
		// in PaxMode it goes straight to Play.
		items.moveToRandomItem();
		if(!ConfigurationController.PaxMode)
			pressRandomButton();
		else
			pressButtonWithName("PlayButton");
		return true;
	}
	public bool handleUnlockMenu(){
		if(!panels.panelIsShowing("UnlockDisplayButtons"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found UnlockDisplayButtons... ");
		// 65% PlayButton, 35% nameButton.
		float chance = UnityEngine.Random.value;
		if(chance < 0.65f)
			pressButtonWithName("PlayButton");
		else
			pressButtonWithName("nameButton");
		return true;
	}
	
	public bool handleDetailScreen(){
		if(!panels.panelIsShowing("CharacterDetailButtons"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found CharacterDetailButtons... ");
		pressRandomButton();
		return true;
	}
	public bool handleCharacterMenu(){
		if(!panels.panelIsShowing("CharacterSelectBackButton"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found characters... ");

		characters.moveToRandomItem();
		// One draw decides everything. Below 0.1 the selector moves a second time. Outside
		// PaxMode, below 0.2 a random button is pressed and from 0.2 to 0.4 nameButton is pressed,
		// else PlayButton. For example, 0.05 moves twice and presses a random button, while 0.3
		// presses nameButton. In PaxMode it is always PlayButton.
		float chance = UnityEngine.Random.value;
		if(chance < 0.1f)
			characters.moveToRandomItem();
		if(chance < 0.2f && !ConfigurationController.PaxMode)
			pressRandomButton();
		else if(chance < 0.4f && !ConfigurationController.PaxMode)
			pressButtonWithName("nameButton");
		else
			pressButtonWithName("PlayButton");
		return true;
	}
	public bool handleCreditsMenu(){
		if(!panels.panelIsShowing("CreditsBackButton"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found Credits... ");
		pressButtonWithName("backbutton");
		return true;
	}
	public bool handlePrizeMenu(){
		if(!panels.panelIsShowing("WinAPrizeBackButton"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found PrizeMachine... ");
		// 25% random button, 75% BuyPrize; the handler below uses the same split.
		if(UnityEngine.Random.value < 0.25f)
			pressRandomButton();
		else
			pressButtonWithName("BuyPrize");
		return true;
	}
	public bool handleOtherPrizeMenu(){
		if(!panels.panelIsShowing("PrizeBackButton"))
			return false;		
		MDebug.LogGreen("[AUTOPLAYER] Found PrizeMachine... ");
		if(UnityEngine.Random.value < 0.25f)
			pressRandomButton();
		else
			pressButtonWithName("BuyPrize");
		return true;
	}

	/// <summary>
	/// Runs the autoplay config command on every call, activates the object, and gives the scene 4
	/// s before the first check.
	/// </summary>
	public void startAutoplayer(){
		MDebug.LogGreen("[AUTOPLAYER] Starting Autoplayer ");
		Screen.sleepTimeout = SleepTimeout.NeverSleep; //screen always on!
		CommandDispatch.run("autoplayConfig");
		gameObject.SetActive(true);
		waitAndCheck(4f);
	}
	public void startAutoplayerForAttractMode(){
		MDebug.LogGreen("[AUTOPLAYER] Starting Autoplayer ");
		Screen.sleepTimeout = SleepTimeout.NeverSleep; //screen always on!
		// The config command runs only on the first attract-mode start. Later starts instead set
		// the environment value "YES" for the key "autoplayer is active".
		if(!hasRunConfig){
			CommandDispatch.run("autoplayConfig");
			MDebug.Log("Running autoplay config");
			hasRunConfig = true;
		}else{
			EnvironmentController.addEnvironmentValueForKey("YES", "autoplayer is active");
		}
		gameObject.SetActive(true);
		// Sets the player's shield to 1 (max and current); stopAutoplayerForAttractMode sets both
		// back to 0.
		playerHealth.maxShield = 1;
		playerHealth.shield = 1;

		waitAndCheck(0.5f);
	}
	/// <summary>
	/// Reverses startAutoplayerForAttractMode: the flag goes to "NO", pending callbacks are
	/// cancelled, the finger lifts, the object is deactivated and the shield is removed.
	/// </summary>
	public void stopAutoplayerForAttractMode(){
		MDebug.LogGreen("[AUTOPLAYER] Stopping Autoplayer");
		EnvironmentController.addEnvironmentValueForKey("NO", "autoplayer is active");
		StopAllCoroutines();
		fingerUp();
		gameObject.SetActive(false);
		playerHealth.maxShield = 0;
		playerHealth.shield = 0;
	}
	public void autoplayButton(){
		startAutoplayer();
	}

	/// <summary>
	/// Cancels any pending check first, so no earlier callback runs alongside the new play loop. It
	/// then seeds lastDown with shipCenter, so the first drag starts from the ship.
	/// </summary>
	private void startGameplay(){
		StopAllCoroutines();
		playerHealth.maxShield = 1;
		playerHealth.shield = 1;
		puppetHolder.SetActive(true);
		lastDown = shipCenter;

		AnimationHelper.playAfterDelay(this, 2, ()=>{
			fingerDown(shipCenter);
			fakePlay();
		});

	}
	/// <summary>
	/// One time in five it just lifts the finger and waits 1.2 s. Otherwise it drags toward a
	/// random point with x from 0.05 to 0.95 and y from 0.04 to 0.4, the lower part of the screen.
	/// </summary>
	private void fakePlay(){
		if(UnityEngine.Random.value < 0.2f){
			waitAndCheck(1.2f);
			return;
		}
		Vector2 fakeNormalizedPosition = new Vector2(UnityEngine.Random.Range(0.05f, 0.95f), UnityEngine.Random.Range(0.04f, 0.4f));
		dragTo(fakeNormalizedPosition, 0.99f);
		MDebug.LogGreen("[AUTOPLAYER] Fake Drag ...");
		// Schedules the next check 1 s out, about when the 0.99 s drag finishes.
		waitAndCheck();
	}
	/// <summary>
	/// The start point is captured once, so the drag runs in a straight line from the last injected
	/// touch to the target.
	/// </summary>
	private void dragTo(Vector2 normalizedPosition, float time){
		Vector2 startPos = lastDown;
		AnimationHelper.lerpMe(this, time, (float lerpValue)=>{
			fingerDown(Vector2.Lerp(startPos, normalizedPosition, lerpValue));
		});
	}
	/// <summary>
	/// Last normalized position actually injected as a touch; it is updated only while the touch
	/// control panel shows.
	/// </summary>
	Vector2 lastDown;
	/// <summary>
	/// Converts to pixels; for example, (0.5, 0.25) on a 1080x1920 screen gives (540, 480). The
	/// puppet always moves, but input goes to the collector only while GameTouchControlPanel is
	/// showing.
	/// </summary>
	private void fingerDown(Vector2 normalizedPosition){
		Vector3 pos = Vector3.zero;
		pos.x = normalizedPosition.x * Screen.width;
		pos.y = normalizedPosition.y * Screen.height;
		placePuppet(normalizedPosition);
		if(!panels.panelIsShowing("GameTouchControlPanel"))
			return;
		lastDown = normalizedPosition;
		eventCollector.fakeInputDown = true;
		eventCollector.fakeScreenPosition = pos; 
		if(!fingerIsDown){
			puppetHolder.SetActive(true);
			eventCollector.touchDown();
			fingerIsDown = true;
		}else{
			eventCollector.pointerDidMove();
		}
	}
	/// <summary>
	/// Maps 0..1 to positions relative to the canvas center; on an 800-wide canvas, x 0.25 gives
	/// 200 - 400 = -200.
	/// </summary>
	public void placePuppet(Vector3 normalizedPosition){
		Vector3 pos = normalizedPosition;
		pos.x = (normalizedPosition.x * mainRootCanvas.rect.size.x) - mainRootCanvas.rect.size.x/2;
		pos.y = (normalizedPosition.y * mainRootCanvas.rect.size.y) - mainRootCanvas.rect.size.y/2;
		fingerPuppet.localPosition = pos;
	}

	
	/// <summary>
	/// Builds a weighted pool: ad and earn-coins buttons are left out, options, share and the score
	/// buttons count once, restart twice, and every other button five times. With one "share" and
	/// one "Play" button, the pool holds 6 entries and Play is picked 5 times in 6. An empty result
	/// just waits, so the loop still continues.
	/// </summary>
	public void pressRandomButton(){
		Button[] ugButtons = FindObjectsOfType<Button>();

		if(ugButtons.Length == 0){
			waitAndCheck();
			return;
		}
		List<Button> decentButtons = new List<Button>();
		for(int d = 0; d < ugButtons.Length; d++){
			if(ugButtons[d].name.ToLower() == "ContinueWithAdButton".ToLower()){
				continue;
			}
			if(ugButtons[d].name.ToLower() == "EarnCoinsButton".ToLower()){
				continue;
			}
			if(ugButtons[d].name.ToLower() == "options"){
				if(SystemHelper.stringsMatch(ugButtons[d].name, "ProModeIsOff") && !EnvironmentController.boolForKey("autoTest Pro Mode"))
					continue;
				decentButtons.Add(ugButtons[d]);
			}
			else if(ugButtons[d].name.ToLower() == "share"){
				decentButtons.Add( ugButtons[d]);
			}
			else if(ugButtons[d].name.ToLower() == "restart"){
				decentButtons.Add( ugButtons[d]);
				decentButtons.Add( ugButtons[d]);
			}
			else if(ugButtons[d].name.ToLower() == "scoresactive"){
				decentButtons.Add( ugButtons[d]);
			}
			else if(ugButtons[d].name.ToLower() == "scoresinactive"){
				decentButtons.Add( ugButtons[d]);
			}
			else{
				decentButtons.Add(ugButtons[d]);
				decentButtons.Add(ugButtons[d]);
				decentButtons.Add(ugButtons[d]);
				decentButtons.Add(ugButtons[d]);
				decentButtons.Add(ugButtons[d]);
			}
		}
		if(decentButtons.Count == 0){
			waitAndCheck();
			return;
		}
		// The integer overload of Random.Range excludes the upper bound, so every index is valid.
		Button buttonToClick = decentButtons[UnityEngine.Random.Range(0, decentButtons.Count)];
		MDebug.LogGreen("[AUTOPLAYER] pressRandom " + buttonToClick.name);
		pressButton(buttonToClick, 1f);
	}
	/// <summary>
	/// Passes the loot table's result on as a button name, so a name that doesn't match falls back
	/// to a random press.
	/// </summary>
	public void pressButtonFromLootTable(string tableName){
		string buttonToPress = LootDropTableController.instance.dropLoot(tableName, null);
		MDebug.LogGreen("[AUTOPLAYER] choose button from loot table " + tableName);
		pressButtonWithName(buttonToPress);
	}
	/// <summary>
	/// Matches GameObject names exactly, ignoring case, and presses the first hit in
	/// FindObjectsOfType order. With no match it presses a random button, so the loop is not
	/// broken.
	/// </summary>
	public void pressButtonWithName(string buttonName){
		MDebug.LogGreen("[AUTOPLAYER] pressButtonWithName " + buttonName);
		Button[] ugButtons = FindObjectsOfType<Button>();
		for(int d = 0; d < ugButtons.Length; d++){
			if(ugButtons[d].name.ToLower() == buttonName.ToLower()){
				pressButton(ugButtons[d], 1f);
				return;
			}
		}
		pressRandomButton();
	}


	/// <summary>
	/// Moves the puppet in world space from where it is to the button over the given time. It then
	/// sends a submit event, as keyboard or controller activation would, and checks again after 1.5
	/// s. The button's position is read once, so a button that moves is not followed.
	/// </summary>
	public void pressButton(Button theButton, float time){
		MDebug.LogGreen("[AUTOPLAYER] press button: " + theButton.name);
		puppetHolder.SetActive(true);
		Vector3 buttonPos = theButton.transform.position;
		Vector3 startPos =  fingerPuppet.position;
		AnimationHelper.lerpMe(this, time, (float lerpValue)=>{
			fingerPuppet.position = Vector3.Lerp(startPos, buttonPos, lerpValue);
		}, ()=>{
			ExecuteEvents.Execute(theButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
			waitAndCheck(1.5f);
		});
		
	}
	/// <summary>
	/// Hides the puppet, stops the fake input and sends touchUp. Clearing fingerIsDown makes the
	/// next fingerDown start a new touch instead of a move.
	/// </summary>
	public void fingerUp(){
		puppetHolder.SetActive(false);
		eventCollector.fakeInputDown = false;
		eventCollector.touchUp();
		fingerIsDown = false;
	}
}
