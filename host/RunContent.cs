using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// A run's content as the scene and its prefabs held it: the boss (its prefab, spawn point, health banner and
// playbook wave), the wingcat and the target reticule the powerups need, the guns GunBattery matches by powerup
// key, and the menus a game pad picks and submits on.
public static class RunContent
{
	public const string boss = "enemy_boss_bigcat", bossSpawn = "BossSpawn_center", wingcat = "wingcat_gunner", reticule = "target_reticule";

	// The battery's guns beside weapon_single_gun, by the keys the configuration's weapon tables and the boosts name.
	public static void Guns(GunBattery battery)
	{
		PlayerGun spread = gun("gun_spread", Pool.playerBullet, 0.1f, 2, true, -20f, -10f, 0f, 10f, 20f);
		PlayerGun twin = gun("item_double_guns", Pool.playerBullet, 0.1f, 2, true, 0f, 0f);
		twin.firingTransforms[0].localPosition = new Vector3(-0.5f, 0, 0);
		twin.firingTransforms[1].localPosition = new Vector3(0.5f, 0, 0);
		BulletTomCruze missile = Prefabs.bullet<BulletTomCruze>("bullet_tom_cruze", 15f, 0.4f);
		missile.explosionPower = 2f;
		missile.explosionDamage = 2f;
		missile.headScalar = missile.bullet.AddComponent<BBPulsate>();
		MainScene.SetLayer(missile.gameObject, MainScene.playerBulletLayer);
		PlayerGun tom = gun("item_tom_cruze_missile", missile, 0.5f, 1, false, 0f);
		foreach (PlayerGun g in new[] { spread, twin, tom })
			battery.guns.Add(new WeaponPowerupGun { gunPrefab = g.gameObject, powerupKey = g.name });
	}

	static PlayerGun gun(string key, Bullet bullet, float shotDelay, int level, bool mainGun, params float[] angles)
	{
		PlayerGun g = Prefabs.playerGun(key, bullet, shotDelay).GetComponent<PlayerGun>();
		g.gunLevel = level;
		g.isMainGun = mainGun;
		g.firingTransforms.Clear();
		foreach (float angle in angles)
		{
			GameObject muzzle = Scenes.Obj("muzzle" + g.firingTransforms.Count, g.transform);
			muzzle.transform.localEulerAngles = new Vector3(0, angle, 0);
			g.firingTransforms.Add(muzzle.transform);
		}
		return g;
	}

	// Pooled prefabs: the boss, the wingcat WingmanController spawns and the reticule on an enemy marked to drop a powerup.
	public static IEnumerable<GameObject> PoolPrefabs()
	{
		yield return bossPrefab();
		GameObject cat = Scenes.Prefab(wingcat);
		GameObject frames = Scenes.Obj("frames", cat.transform);
		Wingman wingman = cat.AddComponent<Wingman>();
		wingman.mover = cat.AddComponent<MovementTransformFollower>();
		wingman.mover.followSpeed = 0.2f;
		wingman.swapper = frames.AddComponent<ModelSwapAnimation>();
		wingman.swapper.modelsToSwap.Add(Scenes.Obj("frame0", frames.transform));
		wingman.statusBannerKey = wingcat;
		AutoGun catGun = Scenes.Add<AutoGun>("gun", cat.transform);
		catGun.bulletPrefab = Pool.playerBullet;
		catGun.bulletSpeed = 30f;
		catGun.shotDelay = 0.25f;
		wingman.gun = catGun;
		yield return cat;
		GameObject target = Scenes.Prefab(reticule);
		TargetRetical retical = target.AddComponent<TargetRetical>();
		retical.scaleTransform = Scenes.Obj("scale", target.transform).transform;
		retical.scaleCurve = AnimationCurve.Linear(0, 1, 1, 1.5f);
		yield return target;
	}

	// The boss: an enemy that hovers at the top of the screen (MovementFrustrum tells it when it has arrived) and
	// runs its stages of BossSequenceAction steps, firing a fan of three guns.
	static GameObject bossPrefab()
	{
		GameObject go = Pool.enemy(boss);
		Object.DestroyImmediate(go.GetComponent<MovementSimpleForward>());
		go.GetComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
		MovementFrustrum hover = go.AddComponent<MovementFrustrum>();
		hover.viewportPosition = new Vector2(0.5f, 0.78f);
		hover.speed = 3f;
		hover.hoversAroundZone = true;
		hover.hoverSpeed = 1f;
		hover.shootsWhileInZone = false;
		EnemyController enemy = go.GetComponent<EnemyController>();
		List<AutoGun> guns = new List<AutoGun>(enemy.guns);
		foreach (float angle in new[] { -25f, 25f })
		{
			AutoGun side = Scenes.Add<AutoGun>("gun" + angle, go.transform);
			side.transform.localPosition = guns[0].transform.localPosition;
			side.transform.localEulerAngles = new Vector3(0, angle, 0);
			side.bulletPrefab = Pool.enemyBullet;
			guns.Add(side);
		}
		foreach (AutoGun g in guns) g.bulletSpeed = 7f;
		enemy.guns = guns.ToArray();
		EnemyBossController controller = go.AddComponent<EnemyBossController>();
		controller.animationNode = go.AddComponent<Animation>();
		AnimationClip idle = new AnimationClip { name = "boss_idle", wrapMode = WrapMode.Loop }, rage = new AnimationClip { name = "boss_rage" };
		controller.fullHealthActions.AddRange(new[] { step(BossSequenceActionType.animate, 0.2f, idle, true), step(BossSequenceActionType.shoot, 1.2f, guns), step(BossSequenceActionType.wait, 0.6f) });
		controller.fullToHalfActions.Add(step(BossSequenceActionType.animate, 1f, rage));
		controller.halfHealthActions.AddRange(new[] { step(BossSequenceActionType.shoot, 0.8f, guns), step(BossSequenceActionType.wait, 0.3f) });
		controller.halfToTenActions.Add(step(BossSequenceActionType.animate, 1f, rage));
		controller.tenPercentHealthActions.Add(step(BossSequenceActionType.shoot, 0.5f, guns));
		return go;
	}

	static BossSequenceAction step(BossSequenceActionType type, float time, AnimationClip clip = null, bool looping = false)
	{
		return new BossSequenceAction { actionType = type, timeTillNextAction = time, animationClip = clip, looping = looping };
	}

	static BossSequenceAction step(BossSequenceActionType type, float time, List<AutoGun> guns)
	{
		BossSequenceAction action = step(type, time);
		action.guns.AddRange(guns);
		return action;
	}

	// The boss's spawn point under SpawnController's spawn parent, at the top centre.
	public static void BossSpawnPoint(Transform spawnParent)
	{
		GameObject point = Scenes.Obj(bossSpawn, spawnParent, 0f, GameController.playFieldHeight, 11f);
		point.transform.localEulerAngles = new Vector3(0, 180, 0);
		point.AddComponent<EnemyBossSpawnPoint>();
	}

	// The boss wave: one boss from the boss spawn point.
	public static WaveDefinition BossWave(WaveDefinition w)
	{
		w.shape = WaveShape.boss;
		w.spawns = new List<string> { bossSpawn };
		w.newSpawnForEachEnemy = false;
		w.enemies = new List<string> { boss };
		return w;
	}

	// Its place in a mission: it ends once the screen is clear, or its boss flees after 45 s.
	public static WaveList BossWaves(WaveList list)
	{
		list.waveEndTriggerType = WaveEndTriggerType.lessThanUnits;
		list.minimumUnits = 0;
		list.maxWaveTime = 45f;
		list.forceExit = true;
		return list;
	}

	// The boss's health bar on its banner; the wingmen's mounts beside the ship and their entry point below the screen.
	public static void SceneParts(WingmanController wingmen, PlayerController player)
	{
		BossHealthBanner banner = Ui.panels["BossHealthBanner"].gameObject.AddComponent<BossHealthBanner>();
		banner.thermometer = UiBuilder.Node("thermometer", banner.transform, 800, 60).AddComponent<Image>();
		banner.normalColor = Color.red;
		banner.healFlashGradient = new Gradient();
		banner.healFlashTime = 0.3f;
		mount(wingmen.leftWingmanMount, player.transform, -1.5f, -0.5f);
		mount(wingmen.rightWingmanMount, player.transform, 1.5f, -0.5f);
		wingmen.spawnPoint.position = new Vector3(0f, GameController.playFieldHeight, -14f);
	}

	static void mount(Transform t, Transform parent, float x, float z)
	{
		t.SetParent(parent, false);
		t.localPosition = new Vector3(x, 0f, z);
	}

	// A pad picks the main menu's first button, the pilot carousel's play and the pause menu's resume; it submits the
	// game over's restart.
	public static void Menus()
	{
		defaultSelect("FitoutPlay", "PilotButton");
		defaultSelect("CharacterSelectButtons", "PlayButton");
		defaultSelect("PausedGamePanel", "ResumeButton");
		Ui.panels["GameOverMenu"].gameObject.AddComponent<SimpleSubmitButton>();
	}

	static void defaultSelect(string panel, string button)
	{
		ControllerDefaultSelectUI select = Ui.panels[panel].gameObject.AddComponent<ControllerDefaultSelectUI>();
		select.DefaultSelectedGameObject = Ui.panels[panel].transform.Find(button).GetComponent<Button>();
	}
}
