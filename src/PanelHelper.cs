using UnityEngine;
using System.Collections.Generic;
using Ellavex;

/// <summary>
/// Finds the interface panels by GameObject name and moves them in and out. The panels are the
/// PanelMovers in the list, or when it is empty every PanelMover below this object.
/// </summary>
public class PanelHelper : MonoBehaviour
{
	public List<PanelMover> panels = new List<PanelMover>();

	Dictionary<string, PanelMover> panelsByName;

	/// <summary>
	/// Registers the panels and puts every one out, except sticky panels that are already up.
	/// </summary>
	public void bootstrap()
	{
		register();
		for (int i = 0; i < panels.Count; i++)
		{
			panels[i].bootstrap();
		}
	}

	void register()
	{
		if (panelsByName != null) { return; }
		panelsByName = new Dictionary<string, PanelMover>();
		if (panels.Count == 0)
		{
			panels.AddRange(GetComponentsInChildren<PanelMover>(true));
		}
		panels.RemoveAll(p => p == null);
		for (int i = 0; i < panels.Count; i++)
		{
			if (panelsByName.ContainsKey(panels[i].name))
			{
				MDebug.LogRed("[PANELS] two panels named " + panels[i].name);
				continue;
			}
			panelsByName[panels[i].name] = panels[i];
		}
	}

	public PanelMover panelWithName(string panelName)
	{
		register();
		PanelMover panel;
		panelsByName.TryGetValue(panelName, out panel);
		return panel;
	}

	public void moveInPanelWithName(string panelName, float delay = 0)
	{
		PanelMover panel = panelWithName(panelName);
		if (panel == null)
		{
			MDebug.LogRed("[PANELS] no panel named " + panelName);
			return;
		}
		MDebug.LogLtBlue("[PANELS] show " + panelName);
		panel.movePanelIn(delay);
	}

	public void moveOutPanelWithName(string panelName)
	{
		PanelMover panel = panelWithName(panelName);
		if (panel != null)
		{
			panel.movePanelOut();
		}
	}

	/// <summary>
	/// Sticky panels stay up.
	/// </summary>
	public void moveOutAll()
	{
		register();
		for (int i = 0; i < panels.Count; i++)
		{
			if (panels[i] != null && !panels[i].sticky)
			{
				panels[i].movePanelOut();
			}
		}
	}

	public bool panelIsShowing(string panelName)
	{
		PanelMover panel = panelWithName(panelName);
		return panel != null && panel.isShowing;
	}

	/// <summary>
	/// The panels leave every screen to the autoplayer's own handlers.
	/// </summary>
	public bool handleAutoPlay()
	{
		return false;
	}
}
