/*
 * Drives a boss health bar as an Image fill amount, listening for health and death notifications
 * only between panel move-in and move-out. A rise in health plays a gradient colour flash, and
 * death sends movePanelOut.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBanner : MonoBehaviour {

	public Image thermometer;
	public Color normalColor;
	public Gradient healFlashGradient;
	public float healFlashTime;

	public void panelWillMoveOut(){

		NotificationServer.instance.removeObserver (gameObject, "BossHealthDidUpdateNotification");
		NotificationServer.instance.removeObserver (gameObject, "BossDidDieNotification");
	}

	public void panelWillMoveIn(){

		NotificationServer.instance.addObserver (gameObject, "BossHealthDidUpdateNotification", updateHealthBar);
		NotificationServer.instance.addObserver (gameObject, "BossDidDieNotification", hideBanner);

		thermometer.fillAmount = 1;
	}

	public void updateHealthBar(object note){

		float updatedHealth = (float)note;
		// Compared before the fill is overwritten, so a rise such as 0.4 to 0.6 counts as healing
		// and flashes.
		if(updatedHealth > thermometer.fillAmount){
			
			FlashHealing();
		}

		thermometer.fillAmount = updatedHealth;

	}

	public void FlashHealing(){
		StopAllCoroutines ();
		AnimationHelper.lerpMe (this, healFlashTime, AnimationHelper.Instance.linear, (float t) => {

			thermometer.color = healFlashGradient.Evaluate (t);

		},delegate {

			thermometer.color = normalColor;
		});
	}

	public void hideBanner(object note){
		gameObject.SendMessage ("movePanelOut", SendMessageOptions.DontRequireReceiver);
	}
}
