using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The combat world: explosives, enemies, props, pickups, tutorials, teleport, motion and
// projectiles. Each scene holds only the objects the scripts look for;
// the stand-in's physics delivers the hits and triggers.
public class CombatTests
{
	// sfx_object, txtMoney and Mission. Mission's own start is tested with the missions: its component
	// stays disabled, holding the fields the combat scripts read.
	static Mission Scene(int difficulty = 0)
	{
		TestHost.FirstLaunch("level1");
		GameManager.difficulty = difficulty;
		GameManager.gameState = GameManager.GameState.mission;
		GameManager.currentSoldierNumber = GameManager.currentObjectsNumber = GameManager.currentMoney = 0;
		new GameObject("sfx_object", typeof(AudioSource), typeof(SFXObject));
		new GameObject("txtMoney", typeof(Text));
		Mission m = new GameObject("Mission", typeof(AudioSource), typeof(Mission)).GetComponent<Mission>();
		m.enabled = false;
		m.objectiveFinished = new bool[20];
		m._targets = new GameObject[0];
		m.sfxObject = GameObject.Find("sfx_object");
		return m;
	}

	// A player as the combat scripts read it: tag, body, the fields of CharacterMovement and
	// CharacterShoot (their own start is tested on foot) and a weapon inventory.
	static CharacterMovement Player(float x, float y, params string[] weapons)
	{
		GameObject go = new GameObject("Player0", typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(CharacterShoot), typeof(CharacterMovement));
		go.tag = "Player";
		go.transform.position = new Vector3(x, y, 0);
		go.GetComponent<SphereCollider>().radius = 5;
		go.GetComponent<CharacterShoot>().enabled = false;
		CharacterMovement p = go.GetComponent<CharacterMovement>();
		p.enabled = false;
		p.alive = true;
		p.characterEnergy = 100;
		p.bloodPrefab = Resources.Load<GameObject>("bullets_explosions/blood");
		p.weaponSprite = new GameObject("WeaponSprite", typeof(SpriteRenderer));
		p.weaponInventory = weapons.Select(w => new GameObject("Weapon" + w, typeof(WeaponProperties))).ToArray();
		foreach (GameObject w in p.weaponInventory)
			w.transform.parent = go.transform;
		return p;
	}

	static EnemyMovement Enemy(string type, float x, float y, bool still = true)
	{
		GameObject go = Object.Instantiate(Resources.Load<GameObject>("Soldiers/" + type), new Vector3(x, y, 0), Quaternion.identity);
		go.name = type;
		EnemyMovement e = go.GetComponent<EnemyMovement>();
		if (still)
		{
			e.StopAllCoroutines();
			go.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		return e;
	}

	static GameObject Zone(string name, float x, float y, bool trigger)
	{
		GameObject go = new GameObject(name, typeof(BoxCollider));
		go.transform.position = new Vector3(x, y, 0);
		go.GetComponent<BoxCollider>().size = new Vector3(10, 10, 10);
		go.GetComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	static PropLife Prop(float x, float y, int energy)
	{
		GameObject go = Zone("crate", x, y, false);
		go.tag = "prop";
		go.AddComponent<SpriteRenderer>();
		PropLife p = go.AddComponent<PropLife>();
		p.energy = energy;
		p.moneyValue = 100;
		p.fireType = "";
		p.propExplosionName = "grenade_explosion";
		return p;
	}

	static PickupManager Pickup(string type, float x)
	{
		return Object.Instantiate(Resources.Load<PickupManager>("pickups/" + type), new Vector3(x, 0, 0), Quaternion.identity);
	}

	// A projectile as the shooters make it: an ammo prefab renamed to the clone name targets test.
	static BulletProperties Shot(string name, Vector3 from, float vx, int damage, int shooter = 0, string prefab = "enemybullet")
	{
		GameObject go = Object.Instantiate(Resources.Load<GameObject>("bullets_explosions/" + prefab), from, Quaternion.identity);
		go.name = name;
		go.GetComponent<Rigidbody>().velocity = new Vector3(vx, 0, 0);
		BulletProperties b = go.GetComponent<BulletProperties>();
		b.dmgBullet = damage;
		b.shooterId = shooter;
		b.bulletDirection = vx > 0 ? "right" : "left";
		return b;
	}

	static void HitFromLeft(Component target, string name, int damage)
	{
		Shot(name, target.transform.position - new Vector3(20, 0, 0), 200, damage);
		EngineHost.RunSeconds(0.15f);
	}

	static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }

	static string[] Texts() { return Object.FindObjectsOfType(typeof(Text)).Select(t => ((Text)t).text).ToArray(); }

	static Vector3 Velocity(Component c) { return c.GetComponent<Rigidbody>().velocity; }

	// A player's grenade blows after its fuse: enemies within 66 die (burning, except robots
	// and spiders), props and players within 44 lose 50 and 10; four kills unlock ACH_BOMBERMAN.
	[Fact]
	public void PlayerGrenadeKillsWithin66AndHurtsPropsAndPlayersWithin44()
	{
		Scene();
		EnemyMovement[] near = { Enemy("soldier_commy", 60, 0), Enemy("wildcat", -60, 0), Enemy("spider", 0, 60), Enemy("soldier_nato", 0, -60) };
		EnemyMovement far = Enemy("soldier_thug", 50, 50);
		PropLife prop = Prop(30, -30, 100), farProp = Prop(-35, -35, 100);
		CharacterMovement hurt = Player(-30, 30), safe = Player(35, 35);
		Object.Instantiate(Resources.Load<HandGrenade>("bullets_explosions/grenade_anim"), Vector3.zero, Quaternion.identity).thrower = "player";

		EngineHost.RunSeconds(1.45f);
		Assert.Equal(0, GameManager.currentSoldierNumber);
		EngineHost.RunSeconds(0.2f);
		Assert.All(near, e => Assert.True(e == null));
		Assert.Equal(4, GameManager.currentSoldierNumber);
		Assert.Equal(20, far.energy);
		Assert.Equal(2, Count("burning_enemy_complete(Clone)"));
		Assert.Equal(new[] { 50, 100 }, new[] { prop.energy, farProp.energy });
		Assert.Equal(new[] { 90, 100 }, new[] { hurt.characterEnergy, safe.characterEnergy });
		Assert.Contains("ACH_BOMBERMAN", SteamUserStats.stored);
		Assert.Empty(EngineHost.exceptions);
	}

	// Dynamite blows after five ticks: enemies within 100 die whatever their energy, props
	// within 100 lose 100, players within 44 lose 10 + 20 x difficulty.
	[Fact]
	public void DynamiteKillsWithin100AndHurtsPlayersWithin44ByDifficulty()
	{
		Scene(1);
		EnemyMovement pumpkin = Enemy("pumpkin", 0, 95), far = Enemy("soldier_ursa", 0, -105);
		PropLife prop = Prop(90, 0, 150);
		CharacterMovement hurt = Player(-40, 0), safe = Player(0, 50);
		Object.Instantiate(Resources.Load<GameObject>("bullets_explosions/dynamite"), Vector3.zero, Quaternion.identity);

		EngineHost.RunSeconds(5f);
		Assert.Equal(100, pumpkin.energy);
		EngineHost.RunSeconds(0.3f);
		Assert.True(pumpkin == null);
		Assert.Equal(50, far.energy);
		Assert.Equal(50, prop.energy);
		Assert.Equal(new[] { 70, 100 }, new[] { hurt.characterEnergy, safe.characterEnergy });
		Assert.Contains("ACH_PUMPKIN_KILLER", SteamUserStats.stored);
		Assert.Empty(EngineHost.exceptions);
	}

	// A missile blows where it hits (enemies within 66 die, a drone without burning); an
	// enemy's grenade costs enemies 1 and kills none, players lose 10 less their resistance.
	[Fact]
	public void MissileBlowsOnImpactAndSoldierGrenadesSpareEnemies()
	{
		Scene();
		PropLife wall = Prop(50, 0, 100);
		EnemyMovement drone = Enemy("drone", 45, 60), spared = Enemy("soldier_commy", 45, -70);
		GameObject missile = Object.Instantiate(Resources.Load<GameObject>("bullets_explosions/missile"), Vector3.zero, Quaternion.identity);
		missile.GetComponent<Rigidbody>().velocity = new Vector3(200, 0, 0);
		EngineHost.RunSeconds(0.3f);
		Assert.True(drone == null);
		Assert.Equal(0, Count("burning_enemy_complete(Clone)"));
		Assert.Equal(30, spared.energy);
		Assert.Equal(50, wall.energy);

		CharacterMovement player = Player(-200, 20);
		player.grenadeResistance = 3;
		EnemyMovement victim = Enemy("soldier_nato", -200, -30);
		Object.Instantiate(Resources.Load<HandGrenade>("bullets_explosions/grenade_anim"), new Vector3(-200, 0, 0), Quaternion.identity).thrower = "soldier";
		EngineHost.RunSeconds(1.7f);
		Assert.Equal(39, victim.energy);
		Assert.Equal(1, GameManager.currentSoldierNumber);
		Assert.Equal(93, player.characterEnergy);
		Assert.Empty(EngineHost.exceptions);
	}

	// A patrolling soldier comes into the camera's trigger, picks the player within its attack
	// distance, faces it, closes in and fires enemy bullets that reach it.
	[Fact]
	public void SoldierInViewChasesAndShootsTheNearestPlayer()
	{
		Mission mission = Scene();
		GameObject cam = Zone("Main Camera", 0, 0, true);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.GetComponent<BoxCollider>().size = new Vector3(400, 300, 100);
		CharacterMovement player = Player(100, 0), other = Player(-140, 0);
		mission._targets = new[] { other.gameObject, player.gameObject };
		EnemyMovement e = Enemy("soldier_commy", 0, 0, false);

		EngineHost.RunFrames(2);
		Assert.True(e.enemyVisible);
		Assert.Equal(-22, Velocity(e).x);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(EnemyMovement.EnemyState.attack, e.enemyState);
		Assert.Same(player.gameObject, e.characterObject);
		Assert.Equal(33, Velocity(e).x, 3);
		Assert.Equal(1, e.myAnimator.GetFloat("InputX"));
		GameObject bullet = GameObject.Find("enemybullet(Clone)");
		Assert.Equal(new[] { 2, 5 }, new[] { bullet.GetComponent<BulletProperties>().shooterId, bullet.GetComponent<BulletProperties>().dmgBullet });
		Assert.Equal(200, Velocity(bullet.transform).x, 1);
		Assert.True(bullet.GetComponent<SpriteRenderer>().enabled);
		EngineHost.RunSeconds(0.4f);
		Assert.False(bullet.GetComponent<SpriteRenderer>().enabled);

		// Nature stealth 40 narrows the attack distance of 150 to 110: a player 130 away is let be.
		player.natureStealth = 40;
		player.transform.position = e.transform.position + new Vector3(130, 0, 0);
		mission._targets = new[] { player.gameObject };
		EngineHost.RunFrames(1);
		Assert.Equal(EnemyMovement.EnemyState.patrol, e.enemyState);

		// A nearer target destroyed while still listed is passed over for the live one.
		other.transform.position = e.transform.position - new Vector3(50, 0, 0);
		player.transform.position = e.transform.position + new Vector3(100, 0, 0);
		mission._targets = new[] { other.gameObject, player.gameObject };
		Object.Destroy(other.gameObject);
		EngineHost.RunFrames(2);
		Assert.Equal(EnemyMovement.EnemyState.attack, e.enemyState);
		Assert.Same(player.gameObject, e.characterObject);
		Assert.Empty(EngineHost.exceptions);
	}

	// Enemy fire costs an enemy 1 whatever its damage; two stabs that kill at once count one
	// kill, pay moneyValue + 50 x difficulty once, drop the pickup and body, unlock ACH_BUTCHER.
	[Fact]
	public void EnemyFireCostsOneAndAKillPaysOnce()
	{
		Mission mission = Scene(2);
		EnemyMovement e = Enemy("soldier_commy", 0, 0);
		e.pickupPrefab = EnemyMovement.AfterPickupType.Uk46;
		Shot("enemybullet(Clone)", new Vector3(-20, 0, 0), 200, 5, 2);
		EngineHost.RunSeconds(0.15f);
		Assert.Equal(29, e.energy);
		Assert.Equal(0.4f * 29 / 30, e.energyBar.transform.localScale.x, 4);
		Assert.Equal(1, Count("blood(Clone)"));

		Shot("stab(Clone)", new Vector3(-20, 0, 0), 200, 29);
		Shot("stab(Clone)", new Vector3(20, 0, 0), -200, 29);
		EngineHost.RunSeconds(0.15f);
		Assert.True(e == null);
		Assert.Equal(1, GameManager.currentSoldierNumber);
		Assert.Equal(200, mission.moneyAmount);
		Assert.Equal("200", GameObject.Find("txtMoney").GetComponent<Text>().text);
		Assert.Equal(new[] { "200" }, Texts().Skip(1));
		Assert.Equal(new[] { 1, 1 }, new[] { Count("Uk46(Clone)"), Count("enemy_dead(Clone)") });
		Assert.Contains("ACH_BUTCHER", SteamUserStats.stored);

		// A chopper bumping a soldier whose blood is missing still costs it 30.
		EnemyMovement bumped = Enemy("soldier_commy", 200, 0);
		bumped.bloodPrefab = null;
		GameObject chopper = new GameObject("Chopper", typeof(BoxCollider));
		chopper.tag = "Player";
		chopper.GetComponent<BoxCollider>().isTrigger = true;
		chopper.AddComponent<ChopperMovement>().enabled = false;
		chopper.transform.position = bumped.transform.position;
		EngineHost.RunFrames(2);
		Assert.Equal(0, bumped.energy);
		Assert.Empty(EngineHost.exceptions);
	}

	// A spawner spawns each interval only while a player is inside its trigger and removes
	// itself at enemyNumber.
	[Fact]
	public void SpawnerSpawnsWhileAPlayerIsInsideAndStopsAtEnemyNumber()
	{
		Scene();
		GameObject go = Zone("spawner", 0, 0, true);
		go.GetComponent<BoxCollider>().size = new Vector3(60, 60, 10);
		go.SetActive(false);
		EnemySpawner s = go.AddComponent<EnemySpawner>();
		s.enemyNumber = 2;
		s.spawnInterval = 0.5f;
		s.enemyType = EnemySpawner.EnemyType.soldier_nato;
		go.SetActive(true);
		// With enemyNumber 0, one waits for a player however long, then keeps spawning.
		GameObject open = Zone("open spawner", 300, 0, true);
		open.GetComponent<BoxCollider>().size = new Vector3(60, 60, 10);
		open.SetActive(false);
		EnemySpawner endless = open.AddComponent<EnemySpawner>();
		endless.spawnInterval = 0.5f;
		endless.enemyType = EnemySpawner.EnemyType.soldier_commy;
		open.SetActive(true);
		CharacterMovement p = Player(-100, 0);
		EngineHost.RunSeconds(1f);
		Assert.Equal(0, Count("soldier_nato"));

		p.GetComponent<Rigidbody>().velocity = new Vector3(100, 0, 0);
		EngineHost.RunSeconds(0.7f);
		p.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Assert.True(s.playerNear);
		EngineHost.RunSeconds(1f);
		Assert.True(s == null);
		EngineHost.RunSeconds(1f);
		Assert.Equal(2, Count("soldier_nato"));
		Assert.True(GameObject.Find("soldier_nato").GetComponent<EnemyMovement>().enemyVisible);
		Assert.True(endless != null);
		p.transform.position = open.transform.position;
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(2, Count("soldier_commy"));
		Assert.Empty(EngineHost.exceptions);
	}

	// A spider nest flags its animator while a player is within spawnDistance and spawns a
	// visible spider on its animation event; a turret turns to a player within 180 and fires.
	[Fact]
	public void SpiderNestAndTurretReactToANearPlayer()
	{
		Scene();
		CharacterMovement p = Player(0, 150);
		GameObject nest = new GameObject("nest", typeof(Animator));
		nest.SetActive(false);
		SpiderSpawner spawner = nest.AddComponent<SpiderSpawner>();
		spawner.spawnDistance = 100;
		spawner.enemyType = SpiderSpawner.EnemyType.spider;
		nest.SetActive(true);
		EngineHost.RunSeconds(1.1f);
		Assert.False(nest.GetComponent<Animator>().GetBool("player_near"));
		p.transform.position = new Vector3(0, 80, 0);
		EngineHost.RunSeconds(1.1f);
		Assert.True(nest.GetComponent<Animator>().GetBool("player_near"));
		spawner.SpawnEnemy();
		Assert.True(GameObject.Find("spider").GetComponent<EnemyMovement>().enemyVisible);

		Player(300, 200);
		GameObject turret = new GameObject("turret", typeof(Animator));
		turret.transform.position = new Vector3(300, 0, 0);
		turret.SetActive(false);
		TurretFire t = turret.AddComponent<TurretFire>();
		t.myAnimator = turret.GetComponent<Animator>();
		t.isActive = true;
		t.shootRate = 1;
		t.shootPoint = new GameObject("ShootPoint");
		t.shootPoint.transform.parent = turret.transform;
		t.shootPoint.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		turret.SetActive(true);
		EngineHost.RunSeconds(0.3f);
		Assert.Null(GameObject.Find("enemybullet(Clone)"));
		Player(420, 0);
		EngineHost.RunSeconds(0.15f);
		Assert.True(t.myAnimator.GetBool("in_shooting"));
		Assert.Equal(1, turret.transform.up.x, 3);
		GameObject bullet = GameObject.Find("enemybullet(Clone)");
		Assert.Equal(new[] { 2, 5, 16 }, new[] { bullet.GetComponent<BulletProperties>().shooterId, bullet.GetComponent<BulletProperties>().dmgBullet, bullet.layer });
		Assert.Equal(400, Velocity(bullet.transform).x, 1);
		Assert.Empty(EngineHost.exceptions);
	}

	// Bullets cost a prop energy; one fire appears once it is below half; at 0 it is counted,
	// pays moneyValue + 50 x difficulty into txtMoney, shows the amount and is removed.
	[Fact]
	public void PropBurnsOnceBelowHalfAndPaysWhenDestroyed()
	{
		Mission mission = Scene(1);
		PropLife prop = Prop(0, 0, 100);
		HitFromLeft(prop, "bullet(Clone)", 30);
		Assert.Equal(70, prop.energy);
		Assert.Equal(0, Count("fire(Clone)"));
		HitFromLeft(prop, "bullet(Clone)", 30);
		Assert.Equal(1, Count("fire(Clone)"));
		HitFromLeft(prop, "bullet(Clone)", 30);
		Assert.Equal(1, Count("fire(Clone)"));
		Assert.Equal(0, GameManager.currentObjectsNumber);

		HitFromLeft(prop, "enemybullet(Clone)", 30);
		Assert.Equal("Untagged", prop.tag);
		Assert.Equal(1, GameManager.currentObjectsNumber);
		Assert.Equal(150, mission.moneyAmount);
		Assert.Equal("150", GameObject.Find("txtMoney").GetComponent<Text>().text);
		Assert.Contains("150", Texts().Skip(1));
		EngineHost.RunSeconds(0.2f);
		Assert.True(prop == null);

		// A barrel with no destruction effect and a capsule collider, hit by two bullets at once,
		// is counted and paid once.
		GameObject barrel = new GameObject("barrel", typeof(CapsuleCollider), typeof(SpriteRenderer));
		barrel.tag = "prop";
		barrel.GetComponent<CapsuleCollider>().radius = 5;
		PropLife b = barrel.AddComponent<PropLife>();
		b.energy = 10;
		b.moneyValue = 100;
		b.fireType = "";
		Shot("bullet(Clone)", new Vector3(-20, 0, 0), 200, 10);
		Shot("bullet(Clone)", new Vector3(20, 0, 0), -200, 10);
		EngineHost.RunSeconds(0.15f);
		Assert.Equal(2, GameManager.currentObjectsNumber);
		Assert.Equal(300, mission.moneyAmount);
		Assert.Equal("300", GameObject.Find("txtMoney").GetComponent<Text>().text);
		Assert.Empty(EngineHost.exceptions);
	}

	// The members of a group objective report as they fall; the objective is finished
	// only when its count reaches zero.
	[Fact]
	public void GroupObjectiveCompletesOnlyAtZero()
	{
		Mission mission = Scene();
		mission.missionObjNumber = 2;
		new GameObject("marker_finish", typeof(SpriteRenderer));
		Objective group = new GameObject("depots", typeof(Objective)).GetComponent<Objective>();
		group.objectiveID = 1;
		group.groupObjectiveNumber = 2;
		group.missionObjective = Objective.ObjectiveType.Destroy;
		group.alias = "depots";
		PropLife prop = Prop(0, 0, 10);
		EnemyMovement guard = Enemy("soldier_thug", 0, 100);
		foreach (Component member in new Component[] { prop, guard })
			member.gameObject.AddComponent<GroupObjective>().objectiveCollector = group.gameObject;
		EngineHost.RunFrames(1);

		HitFromLeft(prop, "bullet(Clone)", 10);
		Assert.Equal(1, group.groupObjectiveNumber);
		Assert.False(mission.objectiveFinished[1]);
		HitFromLeft(guard, "bullet(Clone)", 20);
		Assert.Equal(0, group.groupObjectiveNumber);
		Assert.True(mission.objectiveFinished[1]);
		Assert.Contains("Destroy depots", Texts());
		Assert.Empty(EngineHost.exceptions);
	}

	// A player walking over pickups takes health +20, ammo +50 for its weapon, a grenade and a
	// locked weapon (unlocked, equipped, +30), money + 50 x difficulty, a floating text each.
	[Fact]
	public void PlayerWalksOverPickupsAndTakesThem()
	{
		Mission mission = Scene(1);
		CharacterMovement p = Player(-50, 0, "Knife", "Pistol", "Uk46", "Flamethrower");
		p.characterEnergy = 60;
		Pickup("Health", -20);
		Pickup("AmmoPistol", 0);
		Pickup("Grenade", 20);
		Pickup("Grenade", 40).pickupElement = PickupManager.PickupType.Uk46;
		p.GetComponent<Rigidbody>().velocity = new Vector3(200, 0, 0);
		EngineHost.RunSeconds(0.6f);

		Assert.Equal(80, p.characterEnergy);
		Assert.Equal(new[] { 0, 50, 30, 0 }, p.weaponInventory.Select(w => w.GetComponent<WeaponProperties>().ammoQuantity));
		Assert.Equal(1, p.GetComponent<CharacterShoot>().bombQuantity);
		Assert.True(p.weaponInventory[2].GetComponent<WeaponProperties>().weaponUnlocked);
		Assert.Equal("Uk46", p.weapon);
		Assert.Equal(225, mission.moneyAmount);
		Assert.Equal("225", GameObject.Find("txtMoney").GetComponent<Text>().text);
		Assert.Equal(new[] { "Health: +20", "Pistol ammo: +50", "Grenade: +1", "Uk46: +30" }, Texts().Skip(1));

		// A flamethrower is taken like the other weapons, once.
		PickupManager flamer = Pickup("Flamethrower", 100);
		EngineHost.RunSeconds(0.3f);
		Assert.True(p.weaponInventory[3].GetComponent<WeaponProperties>().weaponUnlocked);
		Assert.Equal("Flamethrower", p.weapon);
		Assert.Equal(30, p.weaponInventory[3].GetComponent<WeaponProperties>().ammoQuantity);
		Assert.False(flamer.GetComponent<BoxCollider>().enabled);
		EngineHost.RunSeconds(2f);
		Assert.Equal(0, Count("Grenade(Clone)"));
		Assert.Empty(EngineHost.exceptions);
	}

	// Health stops at 100, grenades at 99, ammo at 999; a health pickup at full health stays
	// and says txt_yourhealth, to be taken later.
	[Fact]
	public void PickupsStopAtTheirCapsAndHealthWaitsAtFullHealth()
	{
		Scene();
		CharacterMovement p = Player(0, 0, "Pistol");
		p.GetComponent<CharacterShoot>().bombQuantity = 99;
		p.weaponInventory[0].GetComponent<WeaponProperties>().ammoQuantity = 980;
		PickupManager health = Pickup("Health", 0);
		Pickup("Grenade", 0);
		Pickup("AmmoPistol", 0);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(99, p.GetComponent<CharacterShoot>().bombQuantity);
		Assert.Equal(999, p.weaponInventory[0].GetComponent<WeaponProperties>().ammoQuantity);
		Assert.Equal(100, p.characterEnergy);
		Assert.True(health.GetComponent<BoxCollider>().enabled);
		Assert.Contains("Your health is full", Texts());

		p.characterEnergy = 90;
		p.transform.position = new Vector3(100, 0, 0);
		EngineHost.RunFrames(1);
		p.transform.position = Vector3.zero;
		EngineHost.RunFrames(1);
		Assert.Equal(100, p.characterEnergy);
		Assert.False(health.GetComponent<BoxCollider>().enabled);
		Assert.Empty(EngineHost.exceptions);
	}

	// Walking into a tutorial completes it and shows its panel while inside; a gun target
	// completes on a bullet(Clone); tut_block_1 stays (with a hint on a bump) until 1 and 2 are done.
	[Fact]
	public void TutorialBlockOpensOnlyWhenBothTutorialsAreDone()
	{
		Scene();
		GameObject panel = new GameObject("panel"), arrow = new GameObject("arrow");
		panel.SetActive(false);
		TutBlock block = Zone("tut_block_1", 60, 0, false).AddComponent<TutBlock>();
		TutorialManager walk = Zone("tut1", -30, 0, true).AddComponent<TutorialManager>();
		TutorialManager gun = Zone("target", 0, 50, true).AddComponent<TutorialManager>();
		walk.tutorialId = 1;
		gun.tutorialId = 2;
		gun.toDestroyByGun = walk.mandatoryTutorial = gun.mandatoryTutorial = true;
		walk.blockObject = gun.blockObject = block;
		walk.tutPrefab = gun.tutPrefab = panel;
		walk.tutArrow = arrow;
		CharacterMovement p = Player(-60, 0);
		p.GetComponent<Rigidbody>().velocity = new Vector3(50, 0, 0);

		EngineHost.RunSeconds(0.6f);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial1"));
		Assert.True(panel.activeSelf);
		Assert.True(arrow == null);
		EngineHost.RunSeconds(0.8f);
		Assert.False(panel.activeSelf);
		EngineHost.RunSeconds(1f);
		Assert.True(block != null);
		Assert.Contains("Check/solve the tutorials", Texts());

		Shot("bullet(Clone)", new Vector3(-20, 50, 0), 200, 10);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial2"));
		Assert.Equal(1, Count("recoil(Clone)"));
		Assert.True(block == null);
		EngineHost.RunSeconds(0.4f);
		Assert.True(gun == null);
		Assert.Empty(EngineHost.exceptions);
	}

	// A player entering a teleport lands 28 right of the other side, and 28 lower as well when
	// that side is an entry; both sides are off for 1 s.
	[Fact]
	public void TeleportLandsBesideTheOtherSide()
	{
		Scene();
		Teleport a = Zone("in", 0, 0, true).AddComponent<Teleport>(), b = Zone("out", 200, 100, true).AddComponent<Teleport>();
		a.teleportIn = true;
		a.otherSide = b.gameObject;
		b.otherSide = a.gameObject;
		CharacterMovement p = Player(-30, 0);
		p.GetComponent<Rigidbody>().velocity = new Vector3(100, 0, 0);
		Assert.True(EngineHost.RunUntil(() => p.transform.position.x > 100, 1f));
		p.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Assert.Equal(new Vector2(228, 100), (Vector2)p.transform.position);
		Assert.False(a.GetComponent<BoxCollider>().enabled || b.GetComponent<BoxCollider>().enabled);
		EngineHost.RunSeconds(1.1f);
		Assert.True(a.GetComponent<BoxCollider>().enabled && b.GetComponent<BoxCollider>().enabled);

		p.transform.position = new Vector3(200, 100, 0);
		EngineHost.RunFrames(1);
		Assert.Equal(new Vector2(28, -28), (Vector2)p.transform.position);
		Assert.Empty(EngineHost.exceptions);
	}

	// Rotate turns 100 degrees a second about Y; JetMove flies right at 50 a second in a
	// mission and stands still otherwise.
	[Fact]
	public void RotateSpinsAndJetFliesOnlyInAMission()
	{
		Scene();
		Transform radar = new GameObject("radar", typeof(Rotate)).transform;
		Transform jet = new GameObject("jet", typeof(Rigidbody), typeof(JetMove)).transform;
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(50, radar.eulerAngles.y, 1);
		Assert.Equal(25, jet.position.x, 1);
		GameManager.gameState = GameManager.GameState.ingame_options;
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(25, jet.position.x, 1);
		Assert.Equal(100, radar.eulerAngles.y, 1);
		Assert.Empty(EngineHost.exceptions);
	}

	// A projectile leaves a ricochet just before its timeToDestroy; on a collision it is hidden
	// at once, with a ricochet only where a player's bullet meets a bullet.
	[Fact]
	public void ProjectilesRicochetAndDisappear()
	{
		Scene();
		BulletProperties lone = Shot("bullet(Clone)", new Vector3(0, 100, 0), 200, 1, 0, "bullet_Ak46");
		BulletProperties mine = Shot("bullet(Clone)", new Vector3(-20, 0, 0), 200, 1, 0, "bullet_Pistol"), theirs = Shot("enemybullet(Clone)", new Vector3(20, 0, 0), -200, 1);
		EngineHost.RunSeconds(0.1f);
		Assert.False(mine.GetComponent<SpriteRenderer>().enabled || theirs.GetComponent<SpriteRenderer>().enabled);
		Assert.True(lone.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(0, GameObject.Find("recoil(Clone)").transform.position.y, 1);
		Assert.Equal(1, Count("recoil(Clone)"));

		EngineHost.RunSeconds(0.88f);
		Assert.Equal(100, GameObject.Find("recoil(Clone)").transform.position.y, 1);
		Assert.True(lone != null);
		EngineHost.RunSeconds(0.1f);
		Assert.True(lone == null && mine == null && theirs == null);
		Assert.Empty(EngineHost.exceptions);
	}
}
