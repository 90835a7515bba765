/*
 * Controls one companion unit. Starting it tells other components on its GameObject through
 * startWingman, starts guns that always fire, and posts a status banner. activateGuns switches the
 * other guns and their muzzle effects. moveOutToPosition ends the unit: it sends endWingman, stops
 * its coroutines, turns off its guns and lerps it to a target position, then deactivates the
 * object and destroys it if asked. WingmanController decides when each of these runs.
 */
using Ellavex;
using System;
using UnityEngine;

public class Wingman : MonoBehaviour
{
	public bool wingmanActive;

	public string statusBannerKey;

	public MovementTransformFollower mover;

	public ModelSwapAnimation swapper;

	public AutoGun gun;

	public AutoGun gun2;

	/// <summary>
	/// Seconds left; WingmanController counts it down and moves the unit out once it drops below
	/// zero.
	/// </summary>
	public float timeToLive;

	public bool gunsAlwaysFire;

	public ParticleSystem[] muzzleSystems;

	private void Start()
	{
		// Replaces any value set in the inspector with the MovementTransformFollower on this
		// object.
		this.mover = (base.GetComponent(typeof(MovementTransformFollower)) as MovementTransformFollower);
		this.swapper.startAnimation();
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		GizmoExtensions.DrawCross(base.transform.position, 0.1f);
	}

	public void wingmanShouldStart()
	{
		base.SendMessage("startWingman", SendMessageOptions.DontRequireReceiver);
		// Always-firing guns are started here because activateGuns ignores them.
		if (this.gunsAlwaysFire)
		{
			if (this.gun != null)
			{
				this.gun.restart();
				this.gun.activateShooting(true);
			}
			if (this.gun2 != null)
			{
				this.gun2.restart();
				this.gun2.activateShooting(true);
			}
		}
		// Only null is tested, so an empty key is still posted.
		if (this.statusBannerKey != null)
		{
			NotificationServer.instance.postNotification("ShowLocalizedStatusBannerNotification", this.statusBannerKey);
		}
	}

	public void moveOutToPosition(Vector3 position, bool destroyOnCompletion)
	{
		base.SendMessage("endWingman", SendMessageOptions.DontRequireReceiver);
		base.StopAllCoroutines();
		// Clearing wingmanActive makes WingmanController stop updating and counting down this
		// unit.
		this.wingmanActive = false;
		this.activateGuns(false);
		Vector3 start = base.transform.position;
		AnimationHelper.lerpMe(this, 1f, delegate(float lerpValue)
		{
			// Both callbacks return early if the unit has been destroyed before the animation
			// ends, using Unity's null test on destroyed objects.
			if (!this || !base.transform)
			{
				return;
			}
			base.transform.position = Vector3.Lerp(start, position, lerpValue);
		}, delegate
		{
			if (!this || !base.transform)
			{
				return;
			}
			this.activateGuns(false);
			base.gameObject.SetActive(false);
			if (destroyOnCompletion)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		});
	}

	public virtual void activateMuzzles(bool isActive)
	{
		// When enabling, each object is turned on before its particles play; when disabling, the
		// particles stop before the object is turned off.
		for (int i = 0; i < this.muzzleSystems.Length; i++)
		{
			if (isActive)
			{
				this.muzzleSystems[i].gameObject.SetActive(isActive);
				this.muzzleSystems[i].Play(true);
			}
			else
			{
				this.muzzleSystems[i].Stop(true);
				this.muzzleSystems[i].gameObject.SetActive(isActive);
			}
		}
	}

	public void activateGuns(bool isActive)
	{
		// Always-firing guns are left alone, so stop commands never silence them and their muzzles
		// are never touched.
		if (this.gunsAlwaysFire)
		{
			return;
		}
		if (this.gun == null)
		{
			return;
		}
		this.activateMuzzles(isActive);
		this.gun.activateShooting(isActive);
		if (isActive)
		{
			this.gun.restart();
		}
		// gun2 is only switched when gun exists, because the method returns early when gun is
		// null.
		if (this.gun2 == null)
		{
			return;
		}
		this.gun2.activateShooting(isActive);
		if (isActive)
		{
			this.gun2.restart();
		}
	}
}
