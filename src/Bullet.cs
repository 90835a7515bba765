/*
 * Base behaviour for a pooled projectile. reset readies it for reuse, Update moves it each frame
 * through its Movement component until it explodes, and explode hides the model, plays one
 * randomly picked particle system and schedules cleanUp. cleanUp marks the bullet as needing cull
 * and deactivates its GameObject, which ends its current use. Subclasses hook in through
 * bulletDidShoot and playerHasDied, and by overriding reset, explode and Update; they share the
 * lazily filled collider reference.
 */
using System;
using UnityEngine;

public class Bullet : MonoBehaviourThatPools
{
	public SoundEventType bulletHitSoundEvent;
	public bool isExploded;
	public bool needsCull;
	public GameObject bullet;
	private Movement mover;
	public ParticleSystem[] explosionParticles;
	public bool billboardSprite;
	private BulletDestructor destructor;
	public GameObject myHitObject;
	protected Collider myCollider;
	protected float explostionTimeToLive = 2f;
	public float damage = 1f;
	public string firedBy = string.Empty;
	private ModelSwapAnimation swapper;
	public Transform originalGunTransform;
	private Vector3 oilers;
	private bool sliceTime;

	private void Awake ()
	{
		destructor = GetComponent<BulletDestructor> ();
	}

	private void Start ()
	{
		// Start runs once per object, so later reuse depends on callers invoking reset; the
		// observer reaches playerHasDied, which does nothing in this class.
		NotificationServer.instance.addObserver (this.gameObject, "PlayerDidDieNotification", playerHasDied);
		reset ();
	}

	public virtual void bulletDidShoot ()
	{
	}

	public virtual void reset ()
	{
		resetExplosionParticles ();
		// The Movement is looked up either here or in setBulletSpeed, whichever runs first, and
		// then kept.
		if (mover == null) {
			mover = GetComponent (typeof(Movement)) as Movement;
		}
		if (bullet != null) {
			bullet.SetActive (true);
		}
		isExploded = false;
		needsCull = false;
		if (bullet != null) {
			var b = bullet.transform.localPosition;
			b.z = -0.1f;
		}
		mover.restart ();
		if (destructor != null) {
			destructor.reset ();
		}
		// The collider is searched on this object first, then on its children, and kept for later
		// calls; explode only looks on this object.
		if (myCollider == null) {
			myCollider = GetComponent (typeof(Collider)) as Collider;
			if (myCollider == null) {
				myCollider = GetComponentInChildren (typeof(Collider)) as Collider;
			}
		}
		myCollider.enabled = true;
		swapper = GetComponent<ModelSwapAnimation>();
		if (swapper != null) {
			swapper.startAnimation();
		}
	}

	public void setBulletSpeed (float speed)
	{
		if (mover == null) {
			mover = GetComponent (typeof(Movement)) as Movement;
		}
		mover.setSpeed (speed);
	}

	public virtual void explode (GameObject hitObject)
	{
		SendMessage("bulletDidExplode", SendMessageOptions.DontRequireReceiver);
		isExploded = true;
		if (myCollider == null) {
			myCollider = GetComponent (typeof(Collider)) as Collider;
		}
		myCollider.enabled = true;
		if (bullet != null) {
			bullet.SetActive (false);
		}
		if (explosionParticles != null && explosionParticles.Length > 0) {
			var b = UnityEngine.Random.Range (0, explosionParticles.Length);
			explosionParticles [b].gameObject.SetActive (true);

			var a = explosionParticles [b].emission;
			a.enabled = true;
			
			explosionParticles [b].Play (true);
		}
		// The explosion stays visible for explostionTimeToLive seconds, 2 by default, before the
		// object is deactivated.
		Invoke ("cleanUp", explostionTimeToLive);
		SoundController.playSoundEvent (bulletHitSoundEvent);
	}

	private void resetExplosionParticles ()
	{
		for (var i = 0; i < explosionParticles.Length; i++) {
			explosionParticles [i].Stop (true);
			explosionParticles [i].gameObject.SetActive (false);
		}
	}

	public void cull ()
	{
		cleanUp ();
	}

	private void cleanUp ()
	{
		// needsCull is set here and cleared only by reset.
		needsCull = true;
		gameObject.SetActive (false);
	}

	public void setDirection (Transform gunTransform)
	{
		originalGunTransform = gunTransform;
		transform.rotation = gunTransform.rotation;
		transform.position = gunTransform.position;
	}

	public virtual void Update ()
	{
		if (!isExploded) {
			mover.updatePosition ();
			var b = mover.position;
			// sliceTime flips every frame, so the culling-bounds test runs on every other frame
			// only; the flag is not cleared by reset and carries across reuse.
			if (sliceTime && GameController.positionIsOutsideCullingBounds (b, true, true)) {
				cleanUp ();
			}
			sliceTime = !sliceTime;
			// The z Euler angle is cleared after moving, so the bullet keeps no roll.
			oilers = transform.eulerAngles;
			oilers.z = 0f;
			transform.eulerAngles = oilers;
		}
	}

	public virtual void playerHasDied ()
	{
	}
}
