using UnityEngine;

// Pickup prefabs made in code: inactive roots with the game's Powerup components and a trigger sphere tagged
// "powerup" (PlayerController's trigger looks for that tag). Register them with ObjectFactory under the keys the
// loot tables drop ("coin", "powerup_weapon", ...). Also the scene objects the pickups and reward bursts need.
public static class PickupPrefabs
{
	static GameObject root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static T pickup<T>(string name, SoundEventType sound, float radius = 0.75f) where T : Powerup
	{
		GameObject go = root(name);
		go.tag = "powerup";
		SphereCollider hitBox = go.AddComponent<SphereCollider>();
		hitBox.radius = radius;
		hitBox.isTrigger = true;
		T p = go.AddComponent<T>();
		p.pickupSound = sound;
		return p;
	}

	// The coin drop table's entry: pays value coins into the wallet.
	public static GameObject coin(string name = "coin", int value = 1)
	{
		PowerupCoin p = pickup<PowerupCoin>(name, SoundEventType.coinPickup);
		p.coinValue = value;
		return p.gameObject;
	}

	// The powerup drop table's weapon entry: a gun from UpgradeController's table.
	public static GameObject weapon(string name = "powerup_weapon")
	{
		PowerupWeapons p = pickup<PowerupWeapons>(name, SoundEventType.weaponsPickup);
		p.geo = new GameObject("geometry").transform;
		p.geo.SetParent(p.transform, false);
		return p.gameObject;
	}

	// A wingcat powerup: WingmanController's upgrade.
	public static GameObject wingman(string name = "powerup_wingman")
	{
		return pickup<PowerupWingman>(name, SoundEventType.wingcatPickup).gameObject;
	}

	public static GameObject collectable(string name = "collectable", int score = 10)
	{
		PowerupCollectable p = pickup<PowerupCollectable>(name, SoundEventType.collectablePickup);
		p.scoreValue = score;
		return p.gameObject;
	}

	// A flying coin, ticket, heart or XP piece of a BonusCoinExploder burst.
	public static GameObject burstPiece(string name)
	{
		return root(name);
	}

	// Scene objects: the pickup spawner, the reward exploder (its own camera and pieces) and the death camera.
	public static PowerupController powerupController()
	{
		return new GameObject("PowerupController").AddComponent<PowerupController>();
	}

	public static BonusCoinExploder bonusCoinExploder()
	{
		BonusCoinExploder exploder = new GameObject("BonusCoinExploder").AddComponent<BonusCoinExploder>();
		exploder.exploderCamera = new GameObject("ExploderCamera").AddComponent<Camera>();
		exploder.exploderCamera.transform.SetParent(exploder.transform, false);
		exploder.walletTarget = new GameObject("WalletTarget").transform;
		exploder.walletTarget.SetParent(exploder.transform, false);
		exploder.walletTarget.localPosition = new Vector3(4f, 7f, 10f);
		exploder.coinPrefab = burstPiece("burst_coin");
		exploder.ticketPrefab = burstPiece("burst_ticket");
		exploder.healthPrefab = burstPiece("burst_health");
		exploder.xpPrefab = burstPiece("burst_xp");
		TicketExplosionController tickets = new GameObject("TicketExplosion").AddComponent<TicketExplosionController>();
		tickets.transform.SetParent(exploder.transform, false);
		tickets.ticketParent = new GameObject("Tickets").transform;
		tickets.ticketParent.SetParent(tickets.transform, false);
		tickets.walletTarget = exploder.walletTarget;
		tickets.giftTicketPrefab = burstPiece("gift_ticket");
		tickets.giftTicketPrefab.AddComponent<FreeGiftCoin>();
		exploder.ticketExplosion = tickets;
		return exploder;
	}

	public static DeathCameraController deathCamera()
	{
		DeathCameraController deathCam = new GameObject("DeathCamera").AddComponent<DeathCameraController>();
		deathCam.deathCamera = new GameObject("DeathCameraLens").AddComponent<Camera>();
		deathCam.deathCamera.transform.SetParent(deathCam.transform, false);
		deathCam.deathCamera.gameObject.SetActive(false);
		return deathCam;
	}
}
