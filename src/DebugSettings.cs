/*
 * Exposes debug-menu actions that reach into game singletons to grant coins, tickets and unlocks,
 * reset saved player state, shift the debug clock used by CloudTime, and run showcase sequences.
 * Most actions take effect at once. pilotLoop is a coroutine that spreads its steps over several
 * seconds, and justTerrain defers its restore by 15 seconds. The inspector arrays uiToggles and
 * fitoutUI hold the objects that toggleUI, justTerrain and pilotLoop hide and restore. ResetAll
 * chains clearCloud, a wipe of every stored key and the other reset helpers, and ends by
 * requesting the application to quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugSettings : MonoBehaviour {

    public GameObject[] uiToggles;

    [Header("UI To Turn Off In Fitout")]
    public GameObject[] fitoutUI;

    /// <summary>
    /// Camera position used only while pilotLoop shows the characters; the previous position is
    /// restored afterwards.
    /// </summary>
    public Vector3 newCamPos;
    /// <summary>
    /// Seconds each character stays on screen in pilotLoop; at 0.2, a list of 30 characters takes 6
    /// seconds plus the two one-second pauses.
    /// </summary>
    public float timeBetweenPilotsLooping = 0.2f;
    /// <summary>
    /// Starts false, so the first toggleUI call hides every uiToggles object and the second shows
    /// them again.
    /// </summary>
    bool uiToggle;
    
    /// <summary>
    /// Requires a MenuController in the scene; FindObjectOfType returns null otherwise, and the
    /// call then throws.
    /// </summary>
    public void showDebugAd(){
        MenuController menu = FindObjectOfType<MenuController>();
        menu.earnCoinsWasPressed();
    }

    public void showDebugInterstitial(){
        AdNetworkController.instance.showInterstitialNOW();
    }

    public void bootstrapDidComplete() {

    }

    public void addCoins( int coins ){
        EconomyController.incrementWallet( coins );
    }

    public void addTickets( int tickets ){
        // Tickets are credited through the economy first, then the same count is posted as the
        // notification payload.
        EconomyController.incrementGoldenTickets( tickets, "editor", true );
        NotificationServer.instance.postNotification( "IncrementGoldenTicketAchievemnt", tickets );
    }

    public void toggleMusic(){
        // GetInt returns 0 for a missing key, so on a fresh install the first call writes 1; later
        // calls alternate between 0 and 1.
        int allowTerrainMusic = PlayerPrefs.GetInt( "disable_terrain_music" );

        if ( allowTerrainMusic == 0 ){
            PlayerPrefs.SetInt( "disable_terrain_music", 1 );
        } else {    
            PlayerPrefs.SetInt( "disable_terrain_music", 0 );
        }

        SoundController.instance.disableAllLoopingSources();
    }

    public void toggleUI() {
        for (int i = 0; i < uiToggles.Length; i++) {
            uiToggles[i].SetActive(uiToggle);
        }

        uiToggle = !uiToggle;
    }

    /// <summary>
    /// Only ever switches god mode on; the posted boolean is unboxed by
    /// DebugOptions.toggleGodModeUi to show its indicator.
    /// </summary>
    public void godMode() {
        GameController.instance.player.godMode = true;
        NotificationServer.instance.postNotification("ToggleGodModeUI", GameController.instance.player.godMode);
    }

    

    public void unlockAll() {
        EconomyController.unlockEverything();
        GameController.instance.showFitOutScreen();
    }

    public void unlockStandard() {
        // Requires a CharacterSelectionController in the scene for this lookup to succeed.
        CharacterSelectionController charSel = FindObjectOfType<CharacterSelectionController>();
        charSel.debugUnlockAllNonSecretCharacters();
        GameController.instance.showFitOutScreen();
    }

    public void autoplay()
    {
        GameController.instance.autoPlayer.startAutoplayer();
        GameController.instance.menuController.showPanelWithName( "DevConsolePanel", 0f );
        // The first argument is the value and the second the key, the same order ResetAll uses
        // when storing the wallet amount.
        EnvironmentController.addEnvironmentValueForKey( "YES", "autoplay is active" );
    }

    public void clearCloud()
    {
        PlatformSpecificCloudSave.instance.clearCloud();
        Application.Quit();
    }

    /// <summary>
    /// Shows the terrain alone for 15 seconds: terrain motion is set, the uiToggles objects,
    /// panels, player and logo are taken off screen, and a delayed callback brings back the player
    /// and the fitout menu.
    /// </summary>
    public void justTerrain()
    {
        TerrainMachine terrain = FindObjectOfType<TerrainMachine>();
        terrain.setMovementDirection(true);
        for (int i = 0; i < uiToggles.Length; i++)
        {
            uiToggles[i].SetActive(false);
        }

        GameController.instance.moveOutAllPanels();
        PlayerController player = FindObjectOfType<PlayerController>();
        player.gameObject.SetActive(false);
        LogoMover logo = FindObjectOfType<LogoMover>();
        logo.goToOffscreenStart();

        // The lambda captures the player found above, so the same object is reactivated even
        // though FindObjectOfType no longer finds it while it is inactive.
        AnimationHelper.playAfterDelay(AnimationHelper.Instance, 15f, () => {
            player.gameObject.SetActive(true);
            GameController.instance.menuController.showFitout();
        });
    }

    public void loopThroughPilots()
    {
        // The coroutine is started by its name string, so renaming pilotLoop without updating this
        // string stops the sequence from starting.
        StartCoroutine("pilotLoop");

    }

    /// <summary>
    /// Runs the character showcase: clears the menus down to the fitout view, hides fitoutUI and
    /// the logo, waits one second, moves the main camera to newCamPos, then shows each character in
    /// orderedCharacters for timeBetweenPilotsLooping seconds before restoring the camera, UI and
    /// logo.
    /// </summary>
    IEnumerator pilotLoop()
    {

        GameController.instance.menuController.moveOutAllPanels();
        GameController.instance.menuController.showFitout();
        for (int i = 0; i < fitoutUI.Length; i++)
        {
            fitoutUI[i].SetActive(false);
        }
        GameController.instance.logoMover.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        List<CharacterMeta> orderedCharacters = SpecialCharacterController.instance.orderedCharacters;
        Camera cam = Camera.main;
        // Saved so the camera returns to where it was once every character has been shown.
        Vector3 oldPosition = cam.transform.position;
        cam.transform.position = newCamPos;

        for (int i = 0; i < orderedCharacters.Count; i++)
        {
            string charID = orderedCharacters[i].characterID;
            // Each step sets the current character key, posts the head update, plays the swapper
            // animation and reports the change, all for the same charID.
            GameController.instance.currentCharacterKey = charID;
            NotificationServer.instance.postNotification("CharacterHeadShouldUpdate");
            GameController.instance.player.swapper.startAnimation();
            SpecialCharacterController.instance.characterDidChange(charID);

            yield return new WaitForSeconds(timeBetweenPilotsLooping);
        }

        yield return new WaitForSeconds(1f);
        cam.transform.position = oldPosition;
        for (int i = 0; i < fitoutUI.Length; i++)
        {
            fitoutUI[i].SetActive(true);
        }
        GameController.instance.logoMover.gameObject.SetActive(true);
    }

    public void addLifeToPlayer()
    {
        // The shield is set to 2, not added to, and nothing happens if the player has no Health
        // component.
        Health health = GameController.instance.player.GetComponent<Health>();
        if (health != null) { health.shield = 2f; }
    }

    public void hideDebugPanel()
    {
        GameController.instance.hidePanelWithName("DevBuildPanel");
    }

    /// <summary>
    /// Marks characters locked by writing "NO" under the lowercased ID followed by "unlocked"; for
    /// example, ID "PilotOne" gives key "pilotoneunlocked". The two IDs checked below, compared in
    /// lower case, keep their state, and the result is pushed to the cloud save at the end.
    /// </summary>
    public void resetPilots(){
        List<CharacterMeta> orderedCharacters = SpecialCharacterController.instance.orderedCharacters;
        for (int i = 0; i < orderedCharacters.Count; i++)
        {
			if (orderedCharacters [i].characterID.ToLower() == "goodguy_random" || orderedCharacters [i].characterID.ToLower() == "goodguy_cat_shooty") {
				continue;
			}
            EconomyController.setPlayerStringForKey(orderedCharacters[i].characterID.ToLower() + "unlocked", "NO");
        }

        PlatformSpecificCloudSave.instance.saveToCloud();
    }

    public void TimeForwardOneDay()
    {
        // Offsets are in seconds: 86400 is one day, 3600 one hour, 1200 twenty minutes and 300
        // five minutes; each shift is logged as the resulting local time.
        CloudTime.incrementDebugTime(86400);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeBackwardOneDay()
    {
        CloudTime.incrementDebugTime(-86400);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeForwardOneHour() {
        CloudTime.incrementDebugTime(3600);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeBackwardOneHour() {
        CloudTime.incrementDebugTime(-3600);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeForwardFiveMinutes() {
        CloudTime.incrementDebugTime(300);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeBackwardFiveMinutes() {
        CloudTime.incrementDebugTime(-300);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeForwardTwentyMinutes() {
        CloudTime.incrementDebugTime(1200);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeBackwardTwentyMinutes() {
        CloudTime.incrementDebugTime(-1200);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeForwardOneWeek()
    {
        // 24 * 60 * 60 * 7 is 604800 seconds, one week; the backward version uses the negative
        // product.
        CloudTime.incrementDebugTime(24 * 60 * 60 * 7);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeBackwardOneWeek()
    {
        CloudTime.incrementDebugTime(24 * 60 * 60 * -7);
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());

    }
    /// <summary>
    /// Four one-week steps give 2419200 seconds; each step logs its own time, so this logs five
    /// lines in total.
    /// </summary>
    public void TimeForwardFourWeeks()
    {
        TimeForwardOneWeek();
        TimeForwardOneWeek();
        TimeForwardOneWeek();
        TimeForwardOneWeek();

        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void TimeBackwardFourWeeks()
    {
        TimeBackwardOneWeek();
        TimeBackwardOneWeek();
        TimeBackwardOneWeek();
        TimeBackwardOneWeek();

        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void resetDebugCloudTime()
    {
        CloudTime.resetDebugTime();
        MDebug.LogSeaFoam("The time is now " + CloudTime.utcTimeOnline().ToLocalTime());
    }

    public void ResetDailyMissions()
    {
        // Every mission in the date-keyed collection has both its completed and its unlocked key
        // written as "false".
        foreach(DailyMission mission in SingletonMono<DailyMissionController>.instance.dailyMissionsByDate.Values)
        {
            EconomyController.setPlayerStringForKey(mission.completedStateKey, "false");
            EconomyController.setPlayerStringForKey(mission.unlockedStateKey, "false");
        }
    }

    public void ResetAchievements()
    {
        SingletonMono<AchievementController>.instance.ResetAll();
    }

    public void completeDailyMission()
    {
        // Both mission actions first unpause and hide the same three panels; completion then only
        // happens if a current mission exists, and the completed notification follows the Complete
        // call.
        NotificationServer.instance.postNotification("UnpauseGameNotification");
        GameController.instance.hidePanelWithName("PausedGamePanel");
        GameController.instance.hidePanelWithName("ThreeTwoOneCountdown");
        GameController.instance.hidePanelWithName("PauseButtonPanel");

        DailyMission mission = SingletonMono<DailyMissionController>.instance.currentDailyMission;
        if (mission != null)
        {
            mission.Complete();
            NotificationServer.instance.postNotification("ObjectiveWasCompleted");
        }
    }

    /// <summary>
    /// Unlike completeDailyMission, this posts the failure notification without looking up a
    /// current mission.
    /// </summary>
    public void failDailyMission()
    {
        NotificationServer.instance.postNotification("UnpauseGameNotification");
        GameController.instance.hidePanelWithName("PausedGamePanel");
        GameController.instance.hidePanelWithName("ThreeTwoOneCountdown");
        GameController.instance.hidePanelWithName("PauseButtonPanel");

        NotificationServer.instance.postNotification("ObjectiveWasFailed");
    }

    public void ResetAll()
    {
        // The cloud is cleared and a quit is requested here, yet this method goes on to wipe and
        // save local state after that call returns.
        clearCloud();

        // Every key in the state holder is removed, and the emptied holder is saved before the
        // wallet is zeroed.
        List<string> cloudKeys = EconomyController.instance.stateHolder.allKeys();
        for (int i = 0; i < cloudKeys.Count; i++)
        {
            EconomyController.instance.stateHolder.removeKey(cloudKeys[i]);
        }

        EconomyController.instance.stateHolder.save();

        // The wallet is set to 0 directly, mirrored into the environment values under
        // "playerwallet" as the string "0", and the change is announced.
        EconomyController.instance.playerWalletAmount = 0;
        EnvironmentController.addEnvironmentValueForKey(EconomyController.instance.playerWalletAmount.ToString(), "playerwallet");
        NotificationServer.instance.postNotification("PlayerWalletDidChange"); 

        // These helpers write fresh values after the wipe; resetPilots also saves to the cloud and
        // resetKeysToFalse saves the economy, before the final save below.
        resetPilots();
        ResetDailyMissions();
        ResetAchievements();
        resetKeysToFalse();

        EconomyController.save();
        Application.Quit();
    }

    /// <summary>
    /// Puts five onboarding and purchase flags back to "NO" and saves them.
    /// </summary>
    void resetKeysToFalse()
    {
        EconomyController.setPlayerStringForKey("hasSeenTutorial", "NO");
        EconomyController.setPlayerStringForKey("playerHasPurchasedItem", "NO");
        EconomyController.setPlayerStringForKey("hasReceivedFirstTimeTicketsGift", "NO");
        EconomyController.setPlayerStringForKey("coinMachineIsAvailable", "NO");
        EconomyController.setPlayerStringForKey("newCloudSaveSystemKey", "NO");

        EconomyController.save();
    }

}
