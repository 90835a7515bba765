using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// The back key in a screen submits the screen's back button: from the options screen back to the main menu.
	[Fact]
	public void EscapeInTheOptionsScreenGoesBackToTheMainMenu()
	{
		// A save past the tutorial: the next start boots to the main menu.
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.save();
		GameScene.Boot(keepData: true);
		PanelHelper panels = GameController.instance.interfacePanels;
		EngineLoop.RunSeconds(4f);
		Assert.True(HostInput.press("OptionsButton"));
		EngineLoop.RunSeconds(1f);
		Assert.True(panels.panelIsShowing("OptionsPanel"));

		HostInput.Run("key Escape");
		EngineLoop.RunSeconds(1f);
		Assert.False(panels.panelIsShowing("OptionsPanel"));
		Assert.True(panels.panelIsShowing("FitoutPlay"));
	}

	// On an iPhone, claiming the daily reward asks to send reminders; returns the save's folder after the answer.
	static string claimDailyRewardAndAnswer(string answer)
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			string data = GameScene.Boot();
			GameController.instance.menuController.showDailyRewards();
			EngineLoop.RunSeconds(1f);
			Assert.True(HostInput.press("ClaimDailyReward"));
			EngineLoop.RunSeconds(3f);
			Assert.True(GameController.instance.interfacePanels.panelIsShowing("LocalNotificationsPanel"));
			Assert.True(HostInput.press(answer));
			EngineLoop.RunSeconds(1f);
			Assert.False(GameController.instance.interfacePanels.panelIsShowing("LocalNotificationsPanel"));
			Assert.Equal("True", EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_DISPLAYED", null));
			return data;
		}
		finally { Application.platform = RuntimePlatform.Android; }
	}

	[Fact]
	public void YesToTheNotificationOptInSchedulesTheDailyRewardReminderAndNoSchedulesNone()
	{
		string yes = claimDailyRewardAndAnswer("NotificationsYes");
		Assert.Equal("True", EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_AGREED", null));
		string[] scheduled = File.ReadAllLines(Path.Combine(yes, "local-notifications.txt"));
		Assert.Single(scheduled);
		Assert.Contains("\tShootyAlarm.caf\t", scheduled[0]);

		string no = claimDailyRewardAndAnswer("NotificationsNo");
		Assert.Equal("False", EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_AGREED", null));
		Assert.False(File.Exists(Path.Combine(no, "local-notifications.txt")));
	}

	// The language list's French changes the shown texts and is saved; a saved language the game doesn't support boots in English.
	[Fact]
	public void FrenchIsShownAndSavedAndAnUnsupportedSavedLanguageFallsBackToEnglish()
	{
		CarouselTests.pastTheTutorial();
		Assert.True(HostInput.press("OptionsButton"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("LanguageButton"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("French"));
		EngineLoop.RunSeconds(1f);
		Assert.Equal("Tireur du Ciel", GameObject.Find("OptionsTitle").GetComponent<UnityEngine.UI.Text>().text);
		GameScene.Boot(keepData: true);
		Assert.Equal(SystemLanguage.French, LocalizationController.instance.currentLanguage);

		PlayerPrefs.SetString("MIGHTY_PLAYER_LANGUAGE", "German");
		GameScene.Boot(keepData: true);
		Assert.Equal(SystemLanguage.English, LocalizationController.instance.currentLanguage);
		Assert.Equal("Sky Shooter", LocalizationController.stringForKey("game title"));
	}

	// Sound turned off stays off across a restart: the options then show only SoundOn.
	[Fact]
	public void SoundOffIsKeptAcrossARestartAndOnlySoundOnShows()
	{
		CarouselTests.pastTheTutorial();
		Assert.True(HostInput.press("OptionsButton"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("SoundOff"));

		GameScene.Boot(keepData: true);
		EngineLoop.RunSeconds(3f);
		Assert.True(HostInput.press("OptionsButton"));
		EngineLoop.RunSeconds(1f);
		Assert.False(SoundController.instance.soundIsOn);
		Assert.NotNull(GameObject.Find("SoundOn"));
		Assert.Null(GameObject.Find("SoundOff"));
	}

	// The chosen difficulty is saved and its configuration row sets the run's speed (Easy: 1, a new save's Hard: 1.3).
	[Fact]
	public void AChosenDifficultyIsSavedAndItsRowSetsTheRunsSpeed()
	{
		CarouselTests.pastTheTutorial();
		Assert.True(HostInput.press("OptionsButton"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("DifficultyButton"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("Easy"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("SelectDifficulty"));
		EngineLoop.RunSeconds(1f);
		Assert.Equal((int)DifficultyLevel.Easy, EconomyController.playerIntForKey("DifficultyLevel", -1));

		GameScene.Boot(keepData: true);
		EngineLoop.RunSeconds(3f);
		HostInput.Run("touch 0.5 0.3");
		EngineLoop.RunSeconds(2f);
		Assert.Equal(1f, GameController.instance.gamePlaySpeed);
	}

	// On a device whose locale writes decimals with a comma, the difficulty rows are still read with a decimal point (a new save's Hard: 1.3).
	[Fact]
	public void TheDifficultyRowsReadTheSameUnderADecimalCommaLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			CarouselTests.pastTheTutorial();
			HostInput.Run("touch 0.5 0.3");
			EngineLoop.RunSeconds(2f);
			Assert.Equal(1.3f, GameController.instance.gamePlaySpeed);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	// The rate-us popup (as a restart brings it): RateUs opens the configuration's rating page (the stand-in logs it) and records that the player has rated this major version.
	[Fact]
	public void RateUsOpensTheRatingPageAndSetsTheRatedFlag()
	{
		GameController game = CarouselTests.pastTheTutorial();
		game.showPanelWithName("VoteYes");
		EngineLoop.RunSeconds(1f);
		TextWriter console = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try { Assert.True(HostInput.press("RateUs")); }
		finally { System.Console.SetOut(console); }
		Assert.Contains("[Application] OpenURL " + EnvironmentController.stringForKey("ratingurl"), log.ToString());
		Assert.Equal("YES", EconomyController.playerStringForKey("player_has_rated" + ConfigurationController.majorVersion(), null));
	}

	// A save from an older version shows what's new once and stores the current version, so the next start doesn't show it.
	[Fact]
	public void WhatsNewShowsOnceForASaveFromAnOlderVersion()
	{
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.setPlayerStringForKey("lastWhatsNewVersion", "0.9");
		EconomyController.save();
		GameScene.Boot(keepData: true);
		EngineLoop.RunSeconds(3f);
		Assert.True(GameController.instance.interfacePanels.panelIsShowing("WhatsNewPanel"));
		Assert.Equal(ConfigurationController.majorVersion(), EconomyController.playerStringForKey("lastWhatsNewVersion"));

		GameScene.Boot(keepData: true);
		EngineLoop.RunSeconds(3f);
		Assert.False(GameController.instance.interfacePanels.panelIsShowing("WhatsNewPanel"));
	}
}
