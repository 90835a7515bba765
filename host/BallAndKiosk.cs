using UnityEngine;
using UnityEngine.UI;

// Ball mode: its switch on the options screen, the ball panel's ball, paddle, walls and catcher, the ball score panels;
// the expo kiosk: merch panels under the MenuController, the arcade keys, the buttons and panels a kiosk hides.
public static class BallAndKiosk
{
	public static void Build(GameController game, ControllerSupportManager controllerSupport)
	{
		// The switch: the pair that turns ball mode the other way, with its label.
		BallModeBanner banner = UiBuilder.Node("BallModeBanner", Ui.panels["OptionsPanel"].transform, 600, 150).AddComponent<BallModeBanner>();
		banner.theBanner = banner.gameObject;
		banner.ballModeIsOffButton = UiBuilder.Button("TurnBallModeOn", banner.transform, banner.turnBallModeOnWasPressed).gameObject;
		banner.ballModeIsOffLabel = UiBuilder.Text("BallModeOffLabel", banner.transform, "BALL MODE OFF").gameObject;
		banner.ballModeIsOnButton = UiBuilder.Button("TurnBallModeOff", banner.transform, banner.turnBallModeOffWasPressed).gameObject;
		banner.ballModeIsOnLabel = UiBuilder.Text("BallModeOnLabel", banner.transform, "BALL MODE ON").gameObject;
		ballPanel();
		// The ball score panels show in ball mode only, and not in a daily mission.
		Ui.panels["BallModeScorePanel"].gameObject.AddComponent<BallModeTooltip>();
		Ui.panels["BallModeHighScorePanel"].gameObject.AddComponent<BallModeTooltip>();

		// Merch screens after a kiosk death, found by the MenuController among its children.
		foreach (string name in new[] { "MerchAdPanelShirts", "MerchAdPanelPlush" })
		{
			PanelMover merch = UiBuilder.Panel(name, game.menuController.transform, 0, Screen.height);
			merch.gameObject.AddComponent<MerchAdPanel>();
			UiBuilder.Node("MerchArt", merch.transform, 900, 1200).AddComponent<Image>();
		}

		// An arcade cabinet's keys (a key encoder's second-player stick and first button).
		controllerSupport.arcadeFireKey = InControl.Key.A;
		controllerSupport.arcadeUpKey = InControl.Key.R;
		controllerSupport.arcadeDownKey = InControl.Key.F;
		controllerSupport.arcadeLeftKey = InControl.Key.D;
		controllerSupport.arcadeRightKey = InControl.Key.G;
		game.bootstrapObjects = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(game.bootstrapObjects, controllerSupport.gameObject));

		// What a kiosk must not offer: purchases, restore, support codes and outside links (a demo build unlocks every pilot,
		// so the carousel's buy button never shows, and the starter-pack and rate-us offers stand down by themselves).
		string[,] buttons = { { "OptionsPanel", "RestorePurchases" }, { "OptionsPanel", "CharmingKeepButton" }, { "TicketsPanel", "GoldenTicketShopButton" },
			{ "VoteYes", "RateUs" }, { "LatestThingPanel", "LatestThing" }, { "CharacterSelectButtons", "LinkButton" },
			{ "OptionsPanel", "Redeem" } };
		for (int i = 0; i < buttons.GetLength(0); i++)
			Ui.panels[buttons[i, 0]].transform.Find(buttons[i, 1]).gameObject.AddComponent<InvisibleButtonInPaxMode>();
		foreach (string name in new[] { "GetMoreCoinsPanel", "AdRemovalPopup", "GameOverBuyTheTry_0", "GameOverBuyTheTry_1", "GameOverBuyTheTry_2", "StarterPackUpsell",
			"NewPilotPackUpsell" })
			Ui.panels[name].gameObject.AddComponent<CancelPanelInPaxMode>();
	}

	// The ball panel (screen pixels: the paddle sits at the ship's screen point). The ball falls from the top, the paddle
	// returns it, walls keep it on screen, the catcher below takes a missed ball.
	static void ballPanel()
	{
		PanelMover panel = Ui.panels["BouncingBallController"];
		// From the side: while the panel waits to move in, and while it moves, the ball is off the paddle's column.
		panel.transition = PanelTransitionType.fromRight;
		panel.gameObject.AddComponent<BouncingBallController>();
		PhysicsMaterial2D bouncy = new PhysicsMaterial2D { name = "Bouncy", bounciness = 1f };

		GameObject ball = UiBuilder.Node("Ball", panel.transform, 80, 80, Screen.width * 0.5f, Screen.height * 0.7f);
		ball.tag = "BallBall";
		Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
		body.gravityScale = 100f;
		ball.AddComponent<CircleCollider2D>().radius = 40f;
		ball.GetComponent<CircleCollider2D>().sharedMaterial = bouncy;
		BouncingBallMover mover = ball.AddComponent<BouncingBallMover>();
		mover.myRigidbody2D = body;
		mover.imageParent = UiBuilder.Node("BallImageParent", ball.transform, 80, 80).transform;
		mover.imageTransform = UiBuilder.Node("BallImage", mover.imageParent, 80, 80).transform;
		mover.imageTransform.gameObject.AddComponent<Image>();
		mover.squishDuration = 0.2f;
		mover.maxSpin = 360f;
		mover.squishCurve = AnimationCurve.Linear(0, 0.7f, 1, 1);
		mover.rotationCurve = AnimationCurve.Linear(0, 1, 1, 0);
		mover.motionCurve = AnimationCurve.Linear(0, 0, 1, 1);

		GameObject paddle = UiBuilder.Node("Paddle", panel.transform, 240, 40);
		paddle.tag = "BallPaddle";
		PaddleMover paddleMover = paddle.AddComponent<PaddleMover>();
		paddleMover.moverRigidBody = paddle.AddComponent<Rigidbody2D>();
		paddleMover.moverRigidBody.isKinematic = true;
		paddleMover.myCollider = box(paddle, 240, 40, bouncy);

		box(UiBuilder.Node("LeftWall", panel.transform, 100, 4000, -50, Screen.height * 0.5f), 100, 4000, bouncy);
		box(UiBuilder.Node("RightWall", panel.transform, 100, 4000, Screen.width + 50, Screen.height * 0.5f), 100, 4000, bouncy);
		box(UiBuilder.Node("TopWall", panel.transform, 2000, 100, Screen.width * 0.5f, Screen.height + 50), 2000, 100, bouncy);
		GameObject catcher = UiBuilder.Node("BallCatcher", panel.transform, 4000, 100, Screen.width * 0.5f, -200);
		box(catcher, 4000, 100, null).isTrigger = true;
		catcher.AddComponent<BouncingBallCatcher>();
	}

	static BoxCollider2D box(GameObject go, float w, float h, PhysicsMaterial2D material)
	{
		BoxCollider2D c = go.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		c.sharedMaterial = material;
		return c;
	}
}
