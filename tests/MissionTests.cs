/*
 * Runs whole missions inside the engine host and checks the results. Each test builds a scene with
 * MissionScene and places props or objectives. It then advances time by frames or seconds while
 * pressing buttons on one shared keyboard controller, and asserts on the scene graph, UI texts and
 * GameManager statics. Tap gives one clean press and release, Shot has a projectile touch a point
 * for one frame, and Count and TextOf look objects up by name. Timed events are pinned inside a
 * short window by two waits, such as 3.9 s and then 0.2 s more. Several tests finish by requiring
 * EngineHost.exceptions to be empty, so an exception thrown by any game script during the run
 * fails them.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A mission scene built in code, players spawned by Mission from the real prefab.
public class MissionTests
{
	/// <summary>
	/// Every test drives this same controller, so a button pressed in one step stays held in later
	/// steps until it is released.
	/// </summary>
	static Controller Keyboard { get { return MissionScene.Keyboard; } }

	/// <summary>
	/// Matches names exactly, so clones must be asked for with their "(Clone)" suffix.
	/// FindObjectsOfType does not return inactive objects, so they are not counted.
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == name); }

	/// <summary>
	/// If no object has that name, or it has no Text component, this throws and fails the test
	/// instead of returning a default.
	/// </summary>
	static string TextOf(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	/// <summary>
	/// Tests change fields on this asset before MissionScene.Start, so the spawned player gets the
	/// changed weapon data.
	/// </summary>
	static MissionParameters Parameters() { return Resources.Load<MissionParameters>("missions/MissionParameters1"); }

	// Presses a button (or its negative side) once: down for one frame, then released.
	static void Tap(Controller c, string action, bool negative = false)
	{
		if (negative)
			c.PressNegativeButton(action);
		else
			c.PressButton(action);
		// The button is held for three frames, and one more frame runs after release. This makes
		// the next Tap of the same action count as a new press, not a continued hold.
		EngineHost.RunFrames(3);
		c.ReleaseButton(action);
		EngineHost.RunFrames(1);
	}

	/// <summary>
	/// The shot object exists for one frame so its collider can register a hit. A second frame
	/// after Destroy lets the removal take effect before the next shot or assert. The name picks
	/// which kind of shot the game sees, and shooter is written into shooterId.
	/// </summary>
	static void Shot(string name, Vector3 position, int damage, int shooter)
	{
		GameObject shot = MissionScene.Add(name, position, typeof(BoxCollider), typeof(BulletProperties));
		shot.GetComponent<BulletProperties>().dmgBullet = damage;
		shot.GetComponent<BulletProperties>().shooterId = shooter;
		EngineHost.RunFrames(1);
		Object.Destroy(shot);
		EngineHost.RunFrames(1);
	}

	[Fact]
	public void WholeMissionFromSpawnToDebriefing()
	{
		Mission mission = MissionScene.Build(1, 1, 2);
		PropLife tank = MissionScene.Prop("tank", new Vector3(60, 0, -0.1f), 10, true);
		CharacterMovement player = MissionScene.Start()[0];
		Assert.Equal(new Vector3(-11, 0, -0.1f), player.transform.position);

		// The player faces right by default, toward the tank 71 units away. The null check relies
		// on Unity's == override, which reports a destroyed object as null.
		Keyboard.PressButton("Fire");
		Assert.True(EngineHost.RunUntil(() => tank == null, 2));
		Keyboard.ReleaseButton("Fire");
		Assert.True(mission.objectiveFinished[1]);
		// Finishing objective 1 turns the finish marker from red to white.
		Assert.Equal(new Color(1, 1, 1), GameObject.Find("marker_finish").GetComponent<SpriteRenderer>().color);

		// Walking up reaches the finish. The player's tag changing away from "Player" marks the
		// end of play.
		Keyboard.PressButton("Move Vertical");
		Assert.True(EngineHost.RunUntil(() => player.tag != "Player", 3));
		Assert.Equal("Mission accomplished", GameObject.Find("txtMissionAccomplished").GetComponent<TextTyper>().typeText);
		Assert.True(GameObject.Find("CameraTarget").GetComponent<CameraTarget>().missionFinished);
		Assert.Equal(100, GameManager.gameScore);
		// The debriefing appears between 3.9 s and 4.1 s after the mission ends.
		EngineHost.RunSeconds(3.9f);
		Assert.Null(GameObject.Find("Debriefing"));
		EngineHost.RunSeconds(0.2f);
		Assert.NotNull(GameObject.Find("Debriefing"));
		Assert.Equal(GameManager.GameState.debriefing, GameManager.gameState);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void MissionStartNumbersObjectivesSpawnsAndTypesThem()
	{
		// Money of 50 is reset to 0 when the mission starts.
		GameManager.currentMoney = 50;
		Mission mission = MissionScene.Build(1, 1, 3);
		// In a boat mission the spawned player starts in the onboat state.
		mission.missionType = Mission.MissionType.boat;
		MissionScene.Prop("tank", new Vector3(60, 0, -0.1f), 10, true);
		MissionScene.Prop("radar", new Vector3(60, 60, -0.1f), 10, true);
		// No player is spawned during the first 0.45 s of the scene.
		EngineHost.RunSeconds(0.45f);
		Assert.Null(GameObject.Find("Player0"));

		Assert.Equal(CharacterMovement.CharacterState.onboat, MissionScene.Start()[0].characterState);
		Assert.Null(GameObject.Find("Player1"));
		Assert.Equal(0, GameManager.currentMoney);
		Assert.Equal(GameManager.GameState.mission, GameManager.gameState);
		Assert.Equal(3, mission.missionObjNumber);
		// Objectives are counted from index 1. The radar comes before the tank even though the
		// tank was added first, and the finish marker is last with ID 3.
		Assert.Equal(new[] { "radar", "tank", "marker_finish" }, mission.objectiveItems.Skip(1).Take(3).Select(o => o.name));
		Assert.Equal(3, GameObject.Find("marker_finish").GetComponent<Objective>().objectiveID);
		Assert.Equal(new[] { "Destroy", "Destroy", "Reach" }, mission.objectiveType.Skip(1).Take(3));
		Assert.Equal(new Color(1, 0, 0), GameObject.Find("marker_finish").GetComponent<SpriteRenderer>().color);

		// About 2.3 s in, the intro overlay is up: mission name, objective lines, a
		// half-transparent black image and one played sound. 3.5 s later the texts are blank and
		// missionInscribed is false again.
		EngineHost.RunSeconds(2.3f);
		Assert.Equal("Mission: Operation 1", TextOf("txtMissionName"));
		Assert.StartsWith("- Destroy", TextOf("txtMissionObjective2"));
		Assert.Equal(0.5f, GameObject.Find("imgMissionBlack").GetComponent<Image>().color.a);
		Assert.Single(mission.GetComponent<AudioSource>().played);
		Assert.True(mission.missionInscribed);
		EngineHost.RunSeconds(3.5f);
		Assert.Equal("", TextOf("txtMissionName"));
		Assert.Equal("", TextOf("txtMissionObjective3"));
		Assert.False(mission.missionInscribed);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void DirectStartTakesTheLevelFromTheSceneAndDefaultPlayers()
	{
		// Start is not called here. Within 1 s the mission spawns the player itself, reads level
		// 3, sets fromSplash, and fills default data for one keyboard player.
		MissionScene.Build(3, 0, 1);
		GameManager.fromSplash = false;
		EngineHost.RunSeconds(1f);
		Assert.Equal(3, GameManager.progress);
		Assert.True(GameManager.fromSplash);
		CharacterMovement player = MissionScene.Player(0);
		Assert.Equal("sean_uniform", player.character);
		Assert.Same(ReInput.controllers.Keyboard, player.myController);
		Assert.Null(GameObject.Find("Player1"));
	}

	[Fact]
	public void FinishReachedEarlyOnlySaysNotAllObjectivesAndSuccessNeedsTheFinishLast()
	{
		Mission mission = MissionScene.Build(1, 1, 2);
		MissionScene.Prop("tank", new Vector3(60, 0, -0.1f), 10, true);
		CharacterMovement player = MissionScene.Start()[0];
		// Reaching the finish while the tank still stands only shows the InstaText warning and
		// leaves the marker red.
		Keyboard.PressButton("Move Vertical");
		Assert.True(EngineHost.RunUntil(() => Count("InstaText(Clone)") > 0, 3));
		Keyboard.ReleaseButton("Move Vertical");
		Assert.Equal("Not all objectives done", GameObject.Find("InstaText(Clone)").GetComponentInChildren<Text>().text);
		Assert.Equal(new Color(1, 0, 0), GameObject.Find("marker_finish").GetComponent<SpriteRenderer>().color);

		// Marking the tank done by hand and rechecking turns the marker white. The player already
		// standing on the finish is not ended, so half a second later the tag is still "Player".
		mission.objectiveFinished[1] = true;
		mission.CheckMissionCompletion("tank");
		Assert.Equal(new Color(1, 1, 1), GameObject.Find("marker_finish").GetComponent<SpriteRenderer>().color);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Player", player.tag);
		Assert.False(GameObject.Find("CameraTarget").GetComponent<CameraTarget>().missionFinished);

		EngineHost.RunFrames(1);
		// Stepping off the finish and walking back onto it completes the mission within 1 s.
		Keyboard.PressNegativeButton("Move Vertical");
		EngineHost.RunSeconds(0.5f);
		Keyboard.ReleaseButton("Move Vertical");
		EngineHost.RunFrames(1);
		Keyboard.PressButton("Move Vertical");
		Assert.True(EngineHost.RunUntil(() => player.tag != "Player", 1));
		Assert.True(GameObject.Find("CameraTarget").GetComponent<CameraTarget>().missionFinished);
	}

	[Fact]
	public void MissionFailsOnlyWhenTheLastPlayerDies()
	{
		Mission mission = MissionScene.Build(1, 2, 1);
		// A named clip lets the test check that the failure music is put on the mission's
		// AudioSource.
		mission.missionFailedMusic = new AudioClip { name = "failed" };
		CharacterMovement[] players = MissionScene.Start();
		// The first death hides the body, untags the player and leaves a corpse object. The
		// mission goes on while the second player lives.
		players[0].characterEnergy = 0;
		players[0].OnCheckDeath();
		EngineHost.RunSeconds(1.2f);
		Assert.False(players[0].alive);
		Assert.Equal("Untagged", players[0].tag);
		Assert.False(players[0].characterObject.GetComponent<SpriteRenderer>().enabled);
		Assert.NotNull(GameObject.Find("player_dead(Clone)"));
		Assert.Null(GameObject.Find("MissionFailed"));
		Assert.Equal("Player", players[1].tag);

		// The last death moves DeathPoint to where that player stood and switches the music at
		// once. The MissionFailed object appears between 0.9 s and 1.1 s later.
		players[1].transform.position = new Vector3(40, 30, -0.1f);
		players[1].characterEnergy = 0;
		players[1].OnCheckDeath();
		Assert.Equal(new Vector3(40, 30, -0.1f), GameObject.Find("DeathPoint").transform.position);
		Assert.Equal("failed", mission.GetComponent<AudioSource>().clip.name);
		EngineHost.RunSeconds(0.9f);
		Assert.Null(GameObject.Find("MissionFailed"));
		EngineHost.RunSeconds(0.2f);
		Assert.NotNull(GameObject.Find("MissionFailed"));
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void HalloweenPumpkinComesWithTheRedOverlayAndLeaves()
	{
		Mission mission = MissionScene.Build(1, 1, 1);
		// The red overlay is later checked to be parented to this HUD object.
		MissionScene.Add("HUD", Vector3.zero);
		CharacterMovement player = MissionScene.Start()[0];
		// SpawnPumpkin is started by hand and polled in 0.1 s steps for up to 91 s. The pumpkin
		// appears 45 to 90 s in, about 44 units above the camera, and is gone between 14.8 s and
		// 16.3 s after appearing.
		float start = Time.time;
		mission.StartCoroutine(mission.SpawnPumpkin());
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("pumpkin") != null, 91, 0.1f));
		Assert.InRange(Time.time - start, 45, 90);
		Vector3 cam = GameObject.Find("Main Camera").transform.position;
		Assert.True(Vector3.Distance(new Vector3(cam.x, cam.y + 44, 0), GameObject.Find("pumpkin").transform.position) < 5);
		Assert.Equal(GameObject.Find("HUD").transform, GameObject.Find("red_overlay").transform.parent);
		EngineHost.RunSeconds(14.8f, 0.1f);
		Assert.NotNull(GameObject.Find("pumpkin"));
		EngineHost.RunSeconds(1.5f, 0.1f);
		Assert.Null(GameObject.Find("pumpkin"));
	}

	[Fact]
	public void OnFootSpawnsBodyAndWeaponsThenMovesAndFacesTheMouse()
	{
		MissionScene.Build(1, 1, 1);
		// With speedParameter 20, holding both move axes gives a velocity magnitude of 120,
		// checked to three decimals.
		GameManager.playerCharacter[0].speedParameter = 20;
		CharacterMovement player = MissionScene.Start()[0];
		Assert.Equal(new Vector3(-11, 0, -0.1f), player.transform.position);
		Assert.Equal(player.transform, player.characterObject.transform.parent);
		Assert.Equal("sean_uniform", player.characterObject.name);
		// The body sits 3.6 units above the player root and slightly forward in z.
		Assert.Equal(new Vector3(0, 3.6f, -0.08f), player.characterObject.transform.localPosition);
		Assert.Equal("Pistol", player.weapon);
		Assert.Equal(1, player.weaponIndex);
		// The inventory holds nine weapon objects indexed 0 to 8. With default parameters the
		// first two are unlocked and the third is locked. The player starts on index 1, the
		// Pistol, with 60 rounds.
		Assert.Equal(new[] { true, true, false }, player.weaponInventory.Take(3).Select(w => w.GetComponent<WeaponProperties>().weaponUnlocked));
		Assert.Equal(Enumerable.Range(0, 9), player.weaponInventory.Select(w => w.GetComponent<WeaponProperties>().weaponIndex));
		Assert.Equal("sean_uniform", GameObject.Find("face_placeholder_avatar0").GetComponent<Image>().sprite.name);
		Assert.Equal("100%", TextOf("txtEnergy0"));
		Assert.Equal("60", TextOf("txtAmmo0"));

		// Holding both axes starts movement, the walking animation and footstep particles.
		// Releasing them stops the body completely within two frames.
		Keyboard.PressButton("Move Horizontal");
		Keyboard.PressButton("Move Vertical");
		EngineHost.RunFrames(2);
		Assert.Equal(120f, player.GetComponent<Rigidbody>().velocity.magnitude, 3);
		Assert.True(player.myAnimator.GetBool("in_moving"));
		Assert.True(player.footstepParticle.isPlaying);
		Keyboard.ReleaseButton("Move Horizontal");
		Keyboard.ReleaseButton("Move Vertical");
		EngineHost.RunFrames(2);
		Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
		Assert.False(player.footstepParticle.isPlaying);

		// A mouse at the left screen edge, at mid-height, turns the player left. The crosshair is
		// unparented and sits 160 units left of the player, checked to whole units.
		EngineHost.SetMousePosition(new Vector3(0, Screen.height / 2, 0));
		EngineHost.RunFrames(1);
		Assert.Equal("left", player.characterDirection);
		Assert.Equal(-1, player.myAnimator.GetFloat("LastX"));
		Assert.Null(player.crosshairObject.transform.parent);
		Assert.Equal(player.transform.position.x - 160, player.crosshairObject.transform.position.x, 0);
	}

	[Fact]
	public void HitsCostDamagePlusDifficultyLessResistanceButNeverFromOwnShots()
	{
		MissionScene.Build(1, 1, 1);
		// Each hit costs damage + difficulty − resistance. Here 10 + 2 − 3 = 9, taking energy from
		// 100 to 91, and the bar width of 36.4 is 91% of 40.
		GameManager.difficulty = 2;
		GameManager.playerCharacter[0].bulletResistance = 3;
		CharacterMovement player = MissionScene.Start()[0];
		Vector3 at = player.transform.position;

		Shot("enemybullet(Clone)", at, 10, 0);
		Assert.Equal(91, player.characterEnergy);
		Assert.Equal("91%", TextOf("txtEnergy0"));
		Assert.Equal(36.4f, GameObject.Find("energy_bar0").GetComponent<RectTransform>().sizeDelta.x, 3);
		Assert.NotNull(GameObject.Find("blood(Clone)"));
		// Shots with shooterId 0, the player's own, cost nothing whether bullet or stab, and store
		// no achievement.
		Shot("bullet(Clone)", at, 10, 0);
		Shot("stab(Clone)", at, 10, 0);
		Assert.Equal(91, player.characterEnergy);
		Assert.Empty(Steamworks.SteamUserStats.stored);
		// A stab from shooter 1 costs 20 + 2 − 3 = 19, so 91 − 19 = 72. A 200-damage bullet then
		// clamps energy at 0 and kills the player. By the end, ACH_BACKSTABBER is the only stored
		// achievement.
		Shot("stab(Clone)", at, 20, 1);
		Assert.Equal(72, player.characterEnergy);
		Shot("bullet(Clone)", at, 200, 1);
		Assert.Equal(0, player.characterEnergy);
		Assert.False(player.alive);
		Assert.Equal("0%", TextOf("txtEnergy0"));
		Assert.Equal(new[] { "ACH_BACKSTABBER" }, Steamworks.SteamUserStats.stored);
	}

	[Fact]
	public void ChangeWeaponSkipsLockedWeaponsBothWaysOneStepAPress()
	{
		MissionScene.Build(1, 1, 1);
		// Unlocking weapon item 6 before Start gives the player a third unlocked weapon.
		Parameters().weaponItem[6].wUnlocked = true;
		CharacterMovement player = MissionScene.Start()[0];
		// Holding Change Weapon for ten frames moves only one step, from the Pistol past the
		// locked slots to the RPG. The ammo type and HUD icon change with it.
		Keyboard.PressButton("Change Weapon");
		EngineHost.RunFrames(10);
		Assert.Equal("RPG", player.weapon);
		Assert.Equal("missile", player.GetComponent<CharacterShoot>().gunAmmo.name);
		Assert.Equal("icon_RPG", GameObject.Find("weapon_icon0").GetComponent<Image>().overrideSprite.name);
		Keyboard.ReleaseButton("Change Weapon");
		EngineHost.RunFrames(1);
		// Forward from the RPG wraps round to the Knife. Backward from the Knife returns to the
		// RPG, and backward again reaches the Pistol at index 1.
		Tap(Keyboard, "Change Weapon");
		Assert.Equal("Knife", player.weapon);
		Tap(Keyboard, "Change Weapon", true);
		Assert.Equal("RPG", player.weapon);
		Tap(Keyboard, "Change Weapon", true);
		Assert.Equal("Pistol", player.weapon);
		Assert.Equal(1, player.weaponIndex);
	}

	[Fact]
	public void FireSpawnsTheWeaponsBulletAlongTheAim()
	{
		MissionScene.Build(1, 1, 1);
		CharacterMovement player = MissionScene.Start()[0];
		// Facing right by default, one tap fires a single bullet with damage 10, shooter 0 and
		// speed 400 along +x. It also attaches a muzzle effect to bulletPoint, plays a sound and
		// takes ammo from 60 to 59.
		Tap(Keyboard, "Fire");
		GameObject bullet = GameObject.Find("bullet(Clone)");
		Assert.Equal(1, Count("bullet(Clone)"));
		Assert.Equal(10, bullet.GetComponent<BulletProperties>().dmgBullet);
		Assert.Equal(0, bullet.GetComponent<BulletProperties>().shooterId);
		Assert.Equal("right", bullet.GetComponent<BulletProperties>().bulletDirection);
		Assert.Equal(400f, bullet.GetComponent<Rigidbody>().velocity.x, 3);
		Assert.Equal(player.bulletPoint.transform, GameObject.Find("Standard_up(Clone)").transform.parent);
		Assert.NotNull(GameObject.Find("Player0_sfx_object"));
		Assert.Equal(59, player.weaponObject.GetComponent<WeaponProperties>().ammoQuantity);
		Assert.Equal("59", TextOf("txtAmmo0"));
		Assert.True(player.transform.position.x < -11f, "standing still, the shot pushes the player back");

		// The mouse at top centre plus a Look Horizontal value, given half a second to turn the
		// aim, makes the next shot travel straight up at 400.
		EngineHost.SetMousePosition(new Vector3(Screen.width / 2, Screen.height, 0));
		Keyboard.SetAxis("Look Horizontal", 0.5f);
		EngineHost.RunSeconds(0.5f);
		Tap(Keyboard, "Fire");
		Vector3 velocity = ((GameObject)Object.FindObjectsOfType(typeof(GameObject)).Last(o => o.name == "bullet(Clone)")).GetComponent<Rigidbody>().velocity;
		Assert.Equal(0f, velocity.x, 1);
		Assert.Equal(400f, velocity.y, 1);
		Assert.Equal("up", player.characterDirection);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void EmptyWeaponClicksAndTheKnifeUsesNoAmmo()
	{
		MissionScene.Build(1, 1, 1);
		// With Pistol ammo set to 0 in the parameters, Fire spawns no bullet, plays the click
		// sound and leaves ammo at 0.
		Parameters().weaponItem[1].wAmmoQuantity = 0;
		CharacterMovement player = MissionScene.Start()[0];
		Tap(Keyboard, "Fire");
		Assert.Equal(0, Count("bullet(Clone)"));
		Assert.NotNull(GameObject.Find("click_sfx_object"));
		Assert.Equal(0, player.weaponObject.GetComponent<WeaponProperties>().ammoQuantity);

		Tap(Keyboard, "Change Weapon");
		Assert.Equal("Knife", player.weapon);
		// Each knife tap, half a second apart, leaves exactly one stab object, so the previous
		// stab is already gone. Ammo stays at 0.
		for (int i = 0; i < 2; i++)
		{
			EngineHost.RunSeconds(0.5f);
			Tap(Keyboard, "Fire");
			Assert.Equal(1, Count("stab(Clone)"));
		}
		Assert.Equal(0, player.weaponObject.GetComponent<WeaponProperties>().ammoQuantity);
	}

	[Fact]
	public void GrenadesAndDynamiteStopAtZero()
	{
		MissionScene.Build(1, 1, 1);
		CharacterMovement player = MissionScene.Start()[0];
		CharacterShoot shoot = player.GetComponent<CharacterShoot>();
		// Four throws give only three grenades and the count stops at 0. The grenade records
		// "player" as its thrower.
		for (int i = 0; i < 4; i++)
			Tap(Keyboard, "Throw Bomb");
		Assert.Equal(3, Count("grenade_anim(Clone)"));
		Assert.Equal(0, shoot.bombQuantity);
		Assert.Equal("0", TextOf("txtGrenade0"));
		Assert.Equal("player", GameObject.Find("grenade_anim(Clone)").GetComponent<HandGrenade>().thrower);

		// Two quick Set Special taps place only one dynamite and leave one charge. 5 s later a
		// third tap uses the last charge. After 5.5 s more, a tap with none left places nothing,
		// and the earlier dynamite is gone.
		Tap(Keyboard, "Set Special");
		Tap(Keyboard, "Set Special");
		Assert.Equal(1, Count("dynamite(Clone)"));
		Assert.Equal(1, shoot.dynamiteQuantity);
		EngineHost.RunSeconds(5f);
		Tap(Keyboard, "Set Special");
		Assert.Equal(0, shoot.dynamiteQuantity);
		Assert.Equal("0", TextOf("txtSpecial0"));
		EngineHost.RunSeconds(5.5f);
		Tap(Keyboard, "Set Special");
		Assert.Equal(0, Count("dynamite(Clone)"));
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void GroupObjectiveCountsDownAndTheJeepPointerFinishes()
	{
		Mission mission = MissionScene.Build(1, 1, 3);
		// The squad objective collects from two GroupObjectives. The hostage is a Protect
		// objective beside it.
		MissionScene.Add("hostage", new Vector3(-100, 100, 0), typeof(Objective)).GetComponent<Objective>().missionObjective = Objective.ObjectiveType.Protect;
		Objective squad = MissionScene.Add("squad", new Vector3(100, 100, 0), typeof(Objective)).GetComponent<Objective>();
		squad.missionObjective = Objective.ObjectiveType.Eliminate;
		squad.alias = "squad";
		squad.groupObjectiveNumber = 2;
		GroupObjective[] groups = new GroupObjective[2];
		for (int i = 0; i < 2; i++)
		{
			groups[i] = MissionScene.Add("group" + i, new Vector3(100, 50 * i, 0), typeof(GroupObjective)).GetComponent<GroupObjective>();
			groups[i].objectiveCollector = squad.gameObject;
		}
		// After Start the squad is objective 1 and carries a pointer, the finish marker has none,
		// and group 0 has its arrow as a child.
		MissionScene.Start();
		Assert.Equal(1, squad.objectiveID);
		Assert.NotNull(squad.transform.Find("objective_pointer(Clone)"));
		Assert.Null(GameObject.Find("marker_finish").transform.Find("objective_pointer(Clone)"));
		Assert.Equal(groups[0].transform, groups[0].arrow.transform.parent);

		// Each SendGroupObjective removes that group's arrow and counts squad.groupObjectiveNumber
		// down by one. Only the second one finishes objective 1 and shows the message at that
		// group's position (100, 50, 0).
		groups[0].SendGroupObjective();
		EngineHost.RunFrames(1);
		Assert.True(groups[0].arrow == null);
		Assert.Equal(1, squad.groupObjectiveNumber);
		Assert.False(mission.objectiveFinished[1]);
		Assert.Equal(0, Count("InstaText(Clone)"));
		groups[1].SendGroupObjective();
		Assert.True(mission.objectiveFinished[1]);
		Assert.Equal("Eliminate squad", GameObject.Find("InstaText(Clone)").GetComponentInChildren<Text>().text);
		Assert.Equal(new Vector3(100, 50, 0), GameObject.Find("InstaText(Clone)").transform.position);

		// A body named jeep_pointer placed at (-11, 150) then completes the mission within two
		// frames.
		MissionScene.Add("jeep_pointer", new Vector3(-11, 150, 0), typeof(BoxCollider), typeof(Rigidbody));
		EngineHost.RunFrames(2);
		Assert.True(GameObject.Find("CameraTarget").GetComponent<CameraTarget>().missionFinished);
	}

	[Fact]
	public void CameraFollowsOnePlayerShakesFallsBackToDeathPointAndShowsChunks()
	{
		Mission mission = MissionScene.Build(1, 1, 1);
		GameObject cam = GameObject.Find("Main Camera");
		// A BoxCollider on the camera lets the test read the view box: (400, 280, 55) at
		// orthographic size 90.
		cam.AddComponent<BoxCollider>();
		// This piece is listed in the chunk's chunkToHide, and the chunk has a 50-unit trigger at
		// x 400.
		GameObject piece = MissionScene.Add("piece", new Vector3(400, 0, 0));
		GameObject chunk = MissionScene.Add("chunk", new Vector3(400, 0, 0), typeof(BoxCollider), typeof(ChunkController));
		chunk.GetComponent<BoxCollider>().isTrigger = true;
		chunk.GetComponent<BoxCollider>().size = new Vector3(50, 50, 50);
		chunk.GetComponent<ChunkController>().chunkToHide = new[] { piece };
		CharacterMovement player = MissionScene.Start()[0];
		CameraTarget target = GameObject.Find("CameraTarget").GetComponent<CameraTarget>();
		Assert.Equal(player.transform, cam.transform.parent);
		Assert.Equal(player.transform, target.transform.parent);
		Assert.Equal(90, cam.GetComponent<Camera>().orthographicSize);
		Assert.False(cam.GetComponent<UnityStandardAssets._2D.Camera2DFollow>().enabled);
		Assert.Equal(new Vector3(400, 280, 55), cam.GetComponent<BoxCollider>().size);
		Assert.False(piece.activeSelf);

		// The camera follows the player with a 400-wide box. At x 200 the box spans 0 to 400 and
		// overlaps the chunk trigger (375 to 425), so the piece shows. Back at x −11 the box ends
		// at 189 and the piece hides again.
		player.transform.position = new Vector3(200, 0, -0.1f);
		EngineHost.RunFrames(2);
		Assert.True(piece.activeSelf);
		player.transform.position = new Vector3(-11, 0, -0.1f);
		EngineHost.RunFrames(2);
		Assert.False(piece.activeSelf);

		// A shake of 2 moves the target x from −11 to −13 and ends within 0.1 s. It returns to
		// (−11, 0, −10.1), the player position pushed 10 back in z. In a plane mission the shake
		// does not start.
		target.OnShakeCamera(2);
		Assert.True(target.inShake);
		Assert.Equal(-13f, target.transform.position.x, 3);
		EngineHost.RunSeconds(0.1f);
		Assert.False(target.inShake);
		Assert.Equal(new Vector3(-11, 0, -10.1f), target.transform.position);
		mission.missionType = Mission.MissionType.plane;
		target.OnShakeCamera(2);
		Assert.False(target.inShake);

		// After the only player dies, the target stays at the last point it followed.
		player.characterEnergy = 0;
		player.OnCheckDeath();
		EngineHost.RunFrames(1);
		Assert.Equal(new Vector3(-11, 0, -10.1f), target.Target);
	}

	[Fact]
	public void TwoPlayersKeepTheCameraOnTheirMidpointWithAMargin()
	{
		MissionScene.Build(1, 2, 1);
		GameObject cam = GameObject.Find("Main Camera");
		cam.AddComponent<BoxCollider>();
		CharacterMovement[] players = MissionScene.Start();
		Transform target = GameObject.Find("CameraTarget").transform;
		Assert.Null(cam.transform.parent);
		// The midpoint at x 0 puts the second player at x 11, mirroring the first. The camera is
		// not parented to either player.
		Assert.Equal(new Vector3(0, 0, -10), target.position);
		Assert.Equal(90, cam.GetComponent<Camera>().orthographicSize);

		// Moving one player to x 200 puts the target at (−11 + 200) / 2 = 94.5, with size 145 and
		// a 580 × 290 box. At (−11, 300) the midpoint is (−11, 150) and the size is 190. Back at x
		// 11 the size returns to 90 and the box to 400 × 280.
		players[1].transform.position = new Vector3(200, 0, -0.1f);
		EngineHost.RunFrames(1);
		Assert.Equal(new Vector3(94.5f, 0, -10), target.position);
		Assert.Equal(145, cam.GetComponent<Camera>().orthographicSize);
		Assert.Equal(new Vector3(580, 290, 55), cam.GetComponent<BoxCollider>().size);
		players[1].transform.position = new Vector3(-11, 300, -0.1f);
		EngineHost.RunFrames(1);
		Assert.Equal(new Vector3(-11, 150, -10), target.position);
		Assert.Equal(190, cam.GetComponent<Camera>().orthographicSize);
		players[1].transform.position = new Vector3(11, 0, -0.1f);
		EngineHost.RunFrames(1);
		Assert.Equal(90, cam.GetComponent<Camera>().orthographicSize);
		Assert.Equal(new Vector3(400, 280, 55), cam.GetComponent<BoxCollider>().size);
		Assert.Equal("emma_suit", players[1].characterObject.name);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void DrawOrderFollowsHeightAndSpritesHideOutOfView()
	{
		// This is a small scene with no mission. The camera has orthographic size 150 at the
		// origin, so the view spans y −150 to 150.
		TestHost.FirstLaunch("level1");
		GameObject cam = MissionScene.Add("Main Camera", new Vector3(0, 0, -10), typeof(Camera));
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographicSize = 150;
		GameObject body = MissionScene.Add("body", new Vector3(0, -100, 0), typeof(SpriteRenderer), typeof(OrderZ));
		body.tag = "character";
		body.transform.parent = MissionScene.Add("Player", Vector3.zero).transform;
		GameObject crate = MissionScene.Add("crate", new Vector3(0, -100, 0), typeof(SpriteRenderer), typeof(FixedOrderZ));
		GameObject tree = MissionScene.Add("tree", new Vector3(0, 50, 0), typeof(SpriteRenderer), typeof(SpriteOcclusion));
		// The text object stays inactive while components are added. SortingEnforcer only wakes on
		// activation, after its MeshRenderer exists.
		GameObject text = new GameObject("text");
		text.SetActive(false);
		text.AddComponent<MeshRenderer>();
		text.AddComponent<SortingEnforcer>();
		text.SetActive(true);
		EngineHost.RunFrames(1);
		// At y −100 the character body and the crate both sort at 4, the enforcer sets the text to
		// 105, and everything is visible.
		Assert.Equal(4, body.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal(4, crate.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal(105, text.GetComponent<MeshRenderer>().sortingOrder);
		Assert.True(body.GetComponent<OrderZ>().objectVisible);
		Assert.True(tree.GetComponent<SpriteRenderer>().enabled);

		// At y −230, below the view, the body re-sorts to 10 and is marked not visible, while the
		// FixedOrderZ crate keeps 4. The tree at x 500 is culled with forceRenderingOff, and its
		// renderer stays enabled.
		body.transform.position = new Vector3(0, -230, 0);
		crate.transform.position = new Vector3(0, -230, 0);
		tree.transform.position = new Vector3(500, 50, 0);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(10, body.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.Equal(4, crate.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.False(body.GetComponent<OrderZ>().objectVisible);
		Assert.True(tree.GetComponent<SpriteRenderer>().forceRenderingOff);
		Assert.True(tree.GetComponent<SpriteRenderer>().enabled);

		// Back in view, the tree is drawn again.
		tree.transform.position = new Vector3(0, 50, 0);
		EngineHost.RunFrames(1);
		Assert.False(tree.GetComponent<SpriteRenderer>().forceRenderingOff);
	}
}
