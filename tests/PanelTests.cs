/*
 * Boots the scene, shows two panels through the menu and marks one sticky, then checks that moving
 * all panels out hides the other one but keeps the sticky one showing.
 */
using UnityEngine;
using Xunit;

public class PanelTests
{
	[Fact]
	public void MenuShowsAPanelByNameAndMovingAllOutLeavesTheStickyOnes()
	{
		GameScene.Boot();
		MenuController menu = GameController.instance.menuController;
		PanelHelper panels = GameController.instance.interfacePanels;
		Assert.False(panels.panelIsShowing("CoinsPanel"));
		menu.showPanelWithName("CoinsPanel", 0.1f);
		menu.showPanelWithName("PauseButtonPanel", 0f);
		menu.setPanelSticky("PauseButtonPanel", true);
		EngineLoop.RunSeconds(1f);
		Assert.True(panels.panelIsShowing("CoinsPanel"));
		Assert.True(panels.panelWithName("CoinsPanel").gameObject.activeSelf);

		menu.moveOutAllPanels();
		EngineLoop.RunSeconds(1f);
		Assert.False(panels.panelIsShowing("CoinsPanel"));
		// Moving out does more than hide the panel: its GameObject is also deactivated.
		Assert.False(panels.panelWithName("CoinsPanel").gameObject.activeSelf);
		Assert.True(panels.panelIsShowing("PauseButtonPanel"));
	}
}
