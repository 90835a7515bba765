/*
 * Picks weapon upgrades from a loot table and resets the player's guns for a new run.
 * powerupPlayerWeapon passes upgradeCount to the chunked draw and then raises it, so later
 * powerups draw with higher counts. resetUpgrade zeroes the count, returns the guns to normal
 * level, and activates guns for active daily-mission modifiers and a boost. A boost announced by
 * notification waits in pendingBoost until a reset uses it.
 */
using UnityEngine;

/// <summary>
/// Weapon upgrades: each weapon powerup activates a gun drawn from the chunked upgrade table by
/// the upgrade count. A reset returns to the base loadout and applies the "start with" boosts.
/// </summary>
public class UpgradeController : SingletonMono<UpgradeController>
{
	public static bool suppressUpgradeStatus;

	public int lastModifierUpgradeFrame = -1;
	public string upgradeTable = "powerup_weapon_table";
	public string startWithAnyTable = "start_with_weapon_table";
	public string chainsawGunKey = "weapon_chainsaw";

	private int upgradeCount;
	private string pendingBoost;

	void Start()
	{
		NotificationServer.instance.addObserver(gameObject, "BoostShouldUnlockNotification", (object note) => pendingBoost = note as string);
	}

	public void powerupPlayerWeapon()
	{
		string table = EnvironmentController.stringForKey("powerup weapons loot table");
		string key = LootDropTableController.instance.dropChunkedLoot(string.IsNullOrEmpty(table) ? upgradeTable : table, upgradeCount, "PowerupChoice");
		// The count is raised before the empty-key check, so a draw that yields no gun still uses
		// up its count; the first call draws with 0 and logs 1.
		upgradeCount++;
		MDebug.LogGreen("[UPGRADE] Weapon powerup " + upgradeCount + ": " + key);
		if (string.IsNullOrEmpty(key)) {
			return;
		}
		GameController.instance.player.guns.activateGunWithName(key);
		if (!suppressUpgradeStatus) {
			NotificationServer.instance.postNotification("ShowLocalizedStatusBannerNotification", key);
		}
	}

	public void resetUpgrade()
	{
		upgradeCount = 0;
		GunBattery guns = GameController.instance.player.guns;
		guns.setGunLevelNormal();
		bool applied = false;
		DailyMissionController missions = SingletonMono<DailyMissionController>.instance;
		if (missions != null && missions.ModifierIsActive(GameModifier.BOOST_START_WITH_CHAINSAW)) {
			guns.activateSpecialGunWithName(chainsawGunKey);
			applied = true;
		}
		if (missions != null && missions.ModifierIsActive(GameModifier.BOOST_START_WITH_ANY)) {
			guns.activateSpecialGunWithName(LootDropTableController.instance.dropLoot(startWithAnyTable, "PowerupChoice"));
			applied = true;
		}
		if (missions != null && missions.ModifierIsActive(GameModifier.BOOST_START_WITH_SIDEKICK_ANY)) {
			NotificationServer.instance.postNotification("WingmanShouldUpgradeNotification");
			applied = true;
		}
		string slotItem = EconomyController.playerStringForKey("slot item selected", null);
		// A notified boost wins over the saved slot item, which counts only while it is unlocked.
		string boost = pendingBoost ?? (slotItem != null && EconomyController.itemIsUnlocked(slotItem) ? slotItem : null);
		// This applies only outside a daily mission; pendingBoost is cleared only when used, so
		// during a mission it stays pending.
		if (boost != null && (missions == null || missions.currentDailyMission == null)) {
			pendingBoost = null;
			guns.activateSpecialGunWithName(boost);
			applied = true;
		}
		if (applied) {
			lastModifierUpgradeFrame = Time.frameCount;
		}
	}
}
