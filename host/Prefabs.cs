using UnityEngine;

// The game's prefabs made in code, as the Unity project held them: inactive GameObjects with the game's
// real components (blank art). Scene builders register them with ObjectFactory and GunBattery.
public static class Prefabs
{
	// A prefab asset: inactive itself, its clones come out active.
	static GameObject root(string name)
	{
		return new GameObject(name).MakePrefab();
	}

	static GameObject child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	// A bullet flying straight along its forward at speed; it needs a collider, a mover and its geometry.
	public static Bullet bullet(string name, float speed, float radius = 0.25f) => bullet<Bullet>(name, speed, radius);

	public static T bullet<T>(string name, float speed, float radius = 0.25f) where T : Bullet
	{
		GameObject go = root(name);
		go.AddComponent<MovementSimpleForward>().speed = speed;
		SphereCollider hitBox = go.AddComponent<SphereCollider>();
		hitBox.radius = radius;
		hitBox.isTrigger = true;
		T b = go.AddComponent<T>();
		b.bullet = child(go, "geometry", Vector3.zero);
		b.explosionParticles = new ParticleSystem[0];
		return b;
	}

	// An enemy keyed by its id: EnemyController with box collider, a mover (replaced by the wave's), geometry under
	// a floaty with an orienter, and one gun ahead of the box so that its bullets leave the enemy untouched.
	public static GameObject enemy(string enemyID, Bullet enemyBullet, float size = 1.5f)
	{
		GameObject go = root(enemyID);
		go.AddComponent<MovementSimpleForward>();
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(size, 1f, size);
		box.isTrigger = true;
		BBFloaty floaty = child(go, "floaty", Vector3.zero).AddComponent<BBFloaty>();
		GameObject geometry = child(floaty.gameObject, "geometry", Vector3.zero);
		geometry.AddComponent<EnemyOrienter>();
		AutoGun gun = child(go, "gun", Vector3.forward * (size * 0.5f + 0.5f)).AddComponent<AutoGun>();
		gun.bulletPrefab = enemyBullet;
		gun.shotDelay = 2f;
		gun.initialShotDelay = 0.5f;
		gun.randomShotTweakage = true;
		EnemyController enemy = go.AddComponent<EnemyController>();
		enemy.enemyID = enemyID;
		enemy.mainCollider = box;
		enemy.geometry = geometry;
		enemy.floaty = floaty;
		enemy.guns = new AutoGun[] { gun };
		enemy.explosionTemplates = new GameObject[0];
		enemy.hasShadow = false;
		return go;
	}

	// A pooled effect (ObjectFactory.defaultExplosionTemplate); EnemyController returns it to the pool itself.
	public static GameObject explosion(string name)
	{
		GameObject go = root(name);
		go.AddComponent<PoolableObject>();
		return go;
	}

	// A player gun for GunBattery (WeaponPowerupGun.gunPrefab): fires bulletPrefab every shotDelay from its own transform.
	public static GameObject playerGun(string name, Bullet bulletPrefab, float shotDelay, float damage = 1f)
	{
		GameObject go = root(name);
		PlayerGun gun = go.AddComponent<PlayerGun>();
		gun.bulletPrefab = bulletPrefab;
		gun.shotDelay = shotDelay;
		gun.bulletDamage = damage;
		gun.bulletSpeed = 0f;
		gun.muzzleSystems = new ParticleSystem[0];
		gun.firingTransforms.Add(go.transform);
		return go;
	}

	// The scene's ObjectFactory: prefabs by their names, with the fallback enemy and the default explosion.
	public static ObjectFactory objectFactory(GameObject defaultNullEnemy, GameObject defaultExplosion, params GameObject[] prefabs)
	{
		ObjectFactory factory = new GameObject("ObjectFactory").AddComponent<ObjectFactory>();
		ListOfPrefabs list = ScriptableObject.CreateInstance<ListOfPrefabs>();
		list.name = "prefabs";
		list.prefabs.AddRange(prefabs);
		factory.prefabLists.Add(list);
		factory.defaultNullEnemy = defaultNullEnemy;
		factory.defaultExplosionTemplate = defaultExplosion;
		return factory;
	}
}
