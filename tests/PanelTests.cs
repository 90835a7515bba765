using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PanelTests : IDisposable
{
	PanelHelper panels;
	MenuController menu;

	// The interface root with its panels, as scene 1 has it. GameController stays disabled (its Start
	// boots the whole game) but answers GameController.instance.
	public PanelTests()
	{
		EngineLoop.Reset();
		forgetGameController();
		panels = new GameObject("InterfacePanels").AddComponent<PanelHelper>();
		foreach (string name in new[] { "CoinsPanel", "GameOverMenu", "PauseButtonPanel" })
			new GameObject(name, typeof(PanelMover)).transform.SetParent(panels.transform, false);
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.enabled = false;
		game.interfacePanels = panels;
		menu = game.menuController = new GameObject("MenuController").AddComponent<MenuController>();
		panels.bootstrap();
	}

	public void Dispose()
	{
		forgetGameController();
	}

	static void forgetGameController()
	{
		foreach (string field in new[] { "sharedInstance", "isAlive" })
		{
			FieldInfo f = typeof(GameController).GetField(field, BindingFlags.NonPublic | BindingFlags.Static);
			f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
		}
	}

	[Fact]
	public void MenuShowsAPanelByNameAndItIsShowing()
	{
		Assert.False(panels.panelWithName("CoinsPanel").gameObject.activeSelf);
		menu.showPanelWithName("CoinsPanel", 0.1f);
		EngineLoop.RunSeconds(1f);
		Assert.True(panels.panelIsShowing("CoinsPanel"));
		Assert.True(panels.panelWithName("CoinsPanel").gameObject.activeSelf);
		Assert.False(panels.panelIsShowing("GameOverMenu"));
	}

	[Fact]
	public void MovingAllOutLeavesTheStickyPanels()
	{
		menu.showPanelWithName("CoinsPanel", 0f);
		menu.showPanelWithName("PauseButtonPanel", 0f);
		menu.setPanelSticky("PauseButtonPanel", true);
		EngineLoop.RunSeconds(1f);
		menu.moveOutAllPanels();
		EngineLoop.RunSeconds(1f);
		Assert.False(panels.panelIsShowing("CoinsPanel"));
		Assert.False(panels.panelWithName("CoinsPanel").gameObject.activeSelf);
		Assert.True(panels.panelIsShowing("PauseButtonPanel"));
	}
}
