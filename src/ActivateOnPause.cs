/*
 * Shows its listed objects only while the game is paused. They are hidden on enable, shown on the
 * pause notification and hidden on unpause, and both observers are removed on disable.
 */
using UnityEngine;
using Ellavex;

public class ActivateOnPause : MonoBehaviour 
{

	public GameObject[] objectsToActivate;

	void OnEnable()
	{
		setObjects(false);

		NotificationServer.instance.addObserver(this.gameObject, "PauseGameNotification", () => {
			setObjects(true);
		});

		NotificationServer.instance.addObserver(this.gameObject, "UnpauseGameNotification", () => {
			setObjects(false);
		});
	}

	void OnDisable()
	{
		NotificationServer.instance.removeObserver(this.gameObject, "PauseGameNotification");
		NotificationServer.instance.removeObserver(this.gameObject, "UnpauseGameNotification");
	}

	void setObjects(bool active)
	{
		for(int i = 0; i < objectsToActivate.Length; i++)
		{
			objectsToActivate[i].SetActive(active);
		}
	}
}
