using UnityEngine;
using System.Collections;

public class Health : MonoBehaviour {

	public GameObject shieldVisuals;
	public BBPulsate shieldGenerateAnim;
	public ParticleSystem ShieldPop;


	public int maxHealth = 1;
	public int maxShield = 2; 
	public float health = 1;
	public float shield = 2; // range is 0 to maxShield,  ticks down to zero, then health begins to be depleted  
	public float showShieldsAtLevel = 1;
	[SerializeField] private float shieldRegenSpeed = 1;  // SEC per unit of shield
	[SerializeField] private float shieldRegenDelay = 1; // SEC, after it's lost.
	[SerializeField] private float shieldLossGracePeriod = 0.3333f; // SEC, after shield loss.  gets time restored at the end of this, so time won't regen equally
	float gracePeriodEndTime = -1;


	public float TotalHealth {
		get {
			return (health + shield);
		}
	}

	// should return to max
	public void restart() {
		health = maxHealth;
		shield = maxShield;
		
		UpdateShieldVisuals();
	}

	public void UpdateShieldVisuals()
	{
		if (shieldVisuals)
		{
			shieldVisuals.SetActive(GameController.instance.isInGameMode() && (shield >= showShieldsAtLevel));
		}
	}
	
	public void upgradeTo(int level) {
		maxShield = level;
		shield = level;
	}

	/// <summary>
	/// Damage drains the shield first; whatever exceeds the shield goes to health. With shield 2
	/// and damage 3, healthDamage is -1.
	/// </summary>
	public void takeHit(float damage) {

		// If we're currently reocovering from shield loss, don't take damage.
		if (Time.time < gracePeriodEndTime)
        {
			return;
        }	
		
		//Damage hits shield first
		float healthDamage = shield - damage;
	
		shield = Mathf.Max(0, shield - damage);

		UpdateShieldVisuals();

		float shieldLossTime = 0;

		//Start timer for recovery if we've just lost our shield
		if (shieldVisuals && (shield < showShieldsAtLevel))
		{
			ShieldPop.Play(true);
			shieldVisuals.transform.localScale = Vector3.zero;
			gracePeriodEndTime = Time.time + shieldLossGracePeriod;
			shieldLossTime = shieldLossGracePeriod;
		}

	
		// if there's damage left to deal out, we need to regenerate no matter what (so stop the coroutine)
		if (shield != maxShield) {
			StopAllCoroutines();
			StartCoroutine(regenShield(shieldRegenDelay + shieldLossTime));
		}


		// and then health
		if (healthDamage < 0) {
			health += healthDamage;
		}	
	
		if (health <= 0) {
			killMessage();
		}
	}

	// now an IEnumerator
	IEnumerator regenShield(float waitforRegen) {
		yield return new WaitForSeconds(waitforRegen);

		while (shield < maxShield) {
			yield return null;
			float previousShield = shield;
			shield = Mathf.Min(maxShield, shield + (Time.deltaTime * shieldRegenSpeed));
			
			// Triggers on the frame the shield reaches or crosses 1.
			if (previousShield < 1 && shield >= 1)
			{
				shieldGenerateAnim.reset();
			}
				
			UpdateShieldVisuals();
		}

		// Just in case
		shield = maxShield;
		
		yield return null;
	}

	void killMessage() {
		gameObject.SendMessage("makeYourPeace", SendMessageOptions.DontRequireReceiver);
	}
}
