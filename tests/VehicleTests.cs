/*
 * Runs jeep and chopper missions frame by frame on the engine host. Scene builds a level-1 mission
 * with player 0's HUD objects and gives player slot i joystick i; tests press buttons and set axes
 * on those joysticks and advance time with EngineHost. Jeeps are spawned by the Mission and looked
 * up as "Player" plus id after 0.6 s, while Chopper assembles the chopper by hand. EnemyShot
 * stands in for one enemy bullet, and the asserts read energy, grenades, text, bar width and death
 * effects back from the scene by object name.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// JeepMovement on characters/Jeep, spawned by Mission; ChopperMovement and ChopperGunControl.
public class VehicleTests
{
	// A mission scene (level 1, 3 grenades) with the HUD of player 0; each character gets joystick i.
	static Mission Scene(Mission.MissionType type, params string[] characters)
	{
		TestHost.FirstLaunch("level1");
		ReInput.Reset();
		GameManager.fromSplash = true;
		GameManager.progress = 1;
		// Two or more characters make a multi game; one makes a single game.
		GameManager.gameMode = characters.Length > 1 ? GameManager.GameMode.multi : GameManager.GameMode.single;
		GameManager.InitializePlayers();
		for (int i = 0; i < characters.Length; i++)
		{
			GameManager.playerCharacter[i].characterAssigned = true;
			GameManager.playerCharacter[i].characterControllerType = "Joystick";
			// Slot i gets joystick i, which is why the tests fetch player id's pad with
			// GetJoystick(id).
			GameManager.playerCharacter[i].characterControllerID = i;
			GameManager.playerCharacter[i].characterName = characters[i];
		}
		SFXObject sfx = new GameObject("sfx_object", typeof(AudioSource)).AddComponent<SFXObject>();
		// The clip names are what JeepBodyAndHitVoiceFollowTheCharacter matches against the clip
		// that was played.
		sfx.seanHit = new AudioClip { name = "seanhit" };
		sfx.emmaHit = new AudioClip { name = "emmahit" };
		new GameObject("marker_finish", typeof(SpriteRenderer));
		new GameObject("imgMissionBlack", typeof(Image));
		new GameObject("txtMissionName", typeof(Text), typeof(TextTyper));
		// Two jeeps appear at x -11 and 11 at this height (y 20), and the chopper route is
		// measured from it.
		new GameObject("SpawnPoint").transform.position = new Vector3(0, 20, 0);
		new GameObject("DeathPoint");
		new GameObject("face_placeholder0");
		new GameObject("face_placeholder_avatar0", typeof(Image));
		new GameObject("txtEnergy0", typeof(Text));
		new GameObject("txtGrenade0", typeof(Text));
		new GameObject("energy_bar0", typeof(RectTransform), typeof(Image));
		Mission mission = new GameObject("Mission", typeof(AudioSource)).AddComponent<Mission>();
		mission.missionType = type;
		// Named so the death tests can find "failed" on the Mission's AudioSource.
		mission.missionFailedMusic = new AudioClip { name = "failed" };
		return mission;
	}

	static JeepMovement Spawn(params string[] characters)
	{
		Scene(Mission.MissionType.jeep, characters);
		// 0.6 s is long enough for the Mission to have created Player0 before Jeep looks it up.
		EngineHost.RunSeconds(0.6f);
		return Jeep(0);
	}

	static JeepMovement Jeep(int id) { return GameObject.Find("Player" + id).GetComponent<JeepMovement>(); }

	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	/// <summary>
	/// Full energy gives a width of 40: 50% gives 20, and each 20% lost on the chopper takes 8 off.
	/// </summary>
	static float Bar() { return GameObject.Find("energy_bar0").GetComponent<RectTransform>().sizeDelta.x; }

	static int Count(System.Type type) { return Object.FindObjectsOfType(type).Length; }

	static void Press(Controller pad, string action)
	{
		// One frame down and one frame up, so each call counts as a single throw or shot in the
		// asserts.
		pad.PressButton(action);
		EngineHost.Frame();
		pad.ReleaseButton(action);
		EngineHost.Frame();
	}

	// An enemy's shot as EnemyMovement and TurretFire name it, landing where the target is.
	static void EnemyShot(Vector3 at, int damage)
	{
		// A Rigidbody and a SphereCollider let it collide with the target; it is destroyed after
		// one frame, so each call counts as exactly one hit.
		GameObject shot = new GameObject("enemybullet(Clone)", typeof(Rigidbody), typeof(SphereCollider));
		shot.AddComponent<BulletProperties>().dmgBullet = damage;
		shot.transform.position = at;
		EngineHost.Frame();
		Object.Destroy(shot);
		EngineHost.Frame();
	}

	// The chopper as a chopper mission's scene holds it: route points 100 apart up from SpawnPoint,
	// body, camera and the gunner of slot 0 whose shoot point faces up.
	static ChopperMovement Chopper(bool godMode = false)
	{
		// point0 is at y 120 and pointN at 120 + 100N, so point25 is at y 2620.
		for (int i = 0; i < 26; i++)
			new GameObject("point" + i).transform.position = new Vector3(0, 120 + 100 * i, 0);
		GameObject chopper = new GameObject("Chopper", typeof(BoxCollider));
		chopper.GetComponent<BoxCollider>().isTrigger = true;
		new GameObject("chopper_body", typeof(SpriteRenderer)).transform.parent = chopper.transform;
		new GameObject("Main Camera").transform.parent = chopper.transform;
		GameObject gunner = new GameObject("Gunner", typeof(SpriteRenderer), typeof(Animator));
		gunner.transform.parent = chopper.transform;
		GameObject shootPoint = new GameObject("ShootPoint");
		shootPoint.transform.parent = gunner.transform;
		shootPoint.transform.localPosition = new Vector3(0, 20, 0);
		// A -90 degree turn about x points the shoot point's forward at +y. At a gun angle of 30
		// degrees that gives (-sin 30, cos 30) x 400 = (-200, 346.41), the velocity checked later.
		shootPoint.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		GameObject gunfire = new GameObject("Gunfire", typeof(SpriteRenderer));
		gunfire.transform.parent = shootPoint.transform;
		ChopperGunControl gun = gunner.AddComponent<ChopperGunControl>();
		gun.mySprite = gunner.GetComponent<SpriteRenderer>();
		gun.shootPoint = shootPoint;
		gun.gunfireAnim = gunfire;
		ChopperMovement movement = chopper.AddComponent<ChopperMovement>();
		// 500 energy is five hits of 100 in the damage test.
		movement.energy = 500;
		movement.damagePrefabName = "grenade_explosion";
		movement.godMode = godMode;
		chopper.transform.position = new Vector3(300, 300, 0);
		return movement;
	}

	[Fact]
	public void JeepMissionSpawnsAJeepThatDrivesFiresBombsAndDies()
	{
		Mission mission = Scene(Mission.MissionType.jeep, "sean_uniform");
		EngineHost.RunSeconds(0.6f);
		JeepMovement jeep = Jeep(0);
		Assert.Equal("Player", jeep.tag);
		Assert.Same(jeep.transform.Find("jeep_body_sean_uniform").GetComponent<Animator>(), jeep.myAnimator);
		Assert.Equal(3, jeep.bombQuantity);
		Assert.Equal("3", Text("txtGrenade0"));
		Assert.Equal("100%", Text("txtEnergy0"));
		Assert.Equal("sean_uniform", GameObject.Find("face_placeholder_avatar0").GetComponent<Image>().sprite.name);

		Controller pad = ReInput.controllers.GetJoystick(0);
		pad.PressButton("Move Horizontal");
		EngineHost.RunSeconds(1f);
		// Easing toward 120 covers about 96 in the first second, not 120, hence the range.
		Assert.InRange(jeep.transform.position.x, 80f, 120f);
		Assert.True(jeep.footstepParticle.isPlaying);
		Assert.True(jeep.myAnimator.GetBool("in_moving"));
		Assert.Equal(1.5f, jeep.GetComponent<AudioSource>().pitch);
		pad.ReleaseButton("Move Horizontal");
		EngineHost.RunFrames(2);
		// Releasing the stick must stop the jeep outright within two frames, with no easing down.
		Assert.Equal(Vector3.zero, jeep.GetComponent<Rigidbody>().velocity);
		Assert.False(jeep.footstepParticle.isPlaying);

		// Aim up, then fire.
		pad.SetAxis("Look Vertical", 1);
		EngineHost.Frame();
		pad.PressButton("Fire");
		EngineHost.Frame();
		Assert.True(jeep.gunfireAnim.GetComponent<SpriteRenderer>().enabled);
		GameObject bullet = GameObject.Find("bullet(Clone)");
		Assert.Equal(0, bullet.GetComponent<BulletProperties>().shooterId);
		Assert.Equal(20, bullet.GetComponent<BulletProperties>().dmgBullet);
		Vector3 v = bullet.GetComponent<Rigidbody>().velocity;
		Assert.Equal(0f, v.x, 2);
		Assert.Equal(400f, v.y, 2);
		pad.ReleaseButton("Fire");
		EngineHost.Frame();
		Assert.False(jeep.gunfireAnim.GetComponent<SpriteRenderer>().enabled);

		Press(pad, "Throw Bomb");
		Assert.Equal(2, jeep.bombQuantity);
		Assert.Equal("2", Text("txtGrenade0"));
		GameObject grenade = GameObject.Find("grenade_anim(Clone)");
		Assert.Equal("player", grenade.GetComponent<HandGrenade>().thrower);
		Assert.Equal(100f, grenade.GetComponent<Rigidbody>().velocity.y, 2);

		// Enemy fire costs damage - 2 (+ difficulty 0); the second hit kills and fails the mission.
		EnemyShot(jeep.transform.position, 52);
		Assert.Equal(50, jeep.characterEnergy);
		Assert.Equal("50%", Text("txtEnergy0"));
		Assert.Equal(20f, Bar(), 3);
		Assert.True(jeep.alive);
		// This second 50 takes energy from 50 to 0.
		EnemyShot(jeep.transform.position, 52);
		Assert.False(jeep.alive);
		Assert.Equal("Untagged", jeep.tag);
		Assert.False(jeep.GetComponent<SphereCollider>().enabled);
		Assert.False(jeep.mySprite.enabled);
		Assert.NotNull(GameObject.Find("player_dead(Clone)"));
		// DeathPoint is moved onto the dead jeep.
		Assert.Equal(jeep.transform.position, GameObject.Find("DeathPoint").transform.position);
		Assert.Equal("failed", mission.GetComponent<AudioSource>().clip.name);
		EngineHost.RunSeconds(1.1f);
		Assert.NotNull(GameObject.Find("MissionFailed"));
	}

	[Fact]
	public void HeadingShowsTheSpriteOfEachOfEightSectorsRightIncluded()
	{
		JeepMovement jeep = Spawn("sean_uniform");
		Controller pad = ReInput.controllers.GetJoystick(0);
		// Counter-clockwise in steps of 45 degrees from the start (right); the last, right, comes from
		// below across 360/0. The body turns a third of the way a frame: in the third frame it is past
		// the sector border and the sprite must follow.
		int[,] sticks = { { 1, 1 }, { 0, 1 }, { -1, 1 }, { -1, 0 }, { -1, -1 }, { 0, -1 }, { 1, -1 }, { 1, 0 } };
		for (int i = 0; i < 8; i++)
		{
			// Each stick is 0.7 on either axis; LastX and LastY must settle at the sector's signs,
			// -1, 0 or 1.
			pad.SetAxis("Move Horizontal", sticks[i, 0] * 0.7f);
			pad.SetAxis("Move Vertical", sticks[i, 1] * 0.7f);
			EngineHost.RunFrames(3);
			Assert.Equal(sticks[i, 0], jeep.myAnimator.GetFloat("LastX"));
			Assert.Equal(sticks[i, 1], jeep.myAnimator.GetFloat("LastY"));
			EngineHost.RunFrames(30);
			// After 30 more frames the body rests at 45(i + 1) degrees; i = 7 gives 360, which
			// DeltaAngle treats as 0.
			Assert.Equal(0f, Mathf.DeltaAngle(45f * (i + 1), jeep.vehicleBody.transform.eulerAngles.z), 0);
		}
	}

	[Fact]
	public void SpeedEasesTowardTheStickAndDiagonalsAreNotFaster()
	{
		JeepMovement jeep = Spawn("sean_uniform");
		Rigidbody body = jeep.GetComponent<Rigidbody>();
		Controller pad = ReInput.controllers.GetJoystick(0);
		pad.SetAxis("Move Horizontal", 1);
		EngineHost.RunFrames(2);
		// The body takes last frame's eased speed, which closes 5 x 1/60 of the gap to 120 a frame.
		Assert.Equal(10f, body.velocity.x, 2);
		EngineHost.Frame();
		// 10 + (120 - 10) x 5/60 = 10 + 110/12, about 19.17.
		Assert.Equal(10f + 110f / 12f, body.velocity.x, 2);
		EngineHost.RunSeconds(2f);
		Assert.Equal(120f, body.velocity.x, 1);
		pad.SetAxis("Move Vertical", 1);
		EngineHost.RunSeconds(2f);
		// Both axes at 1 settle at 72 each, a speed of about 101.8, below the 120 of one axis.
		Assert.Equal(72f, body.velocity.x, 1);
		Assert.Equal(72f, body.velocity.y, 1);

		// Rolling left, the stick turns straight back: the speed eases round to the right.
		pad.SetAxis("Move Horizontal", -1);
		pad.SetAxis("Move Vertical", 0);
		EngineHost.RunSeconds(2f);
		pad.SetAxis("Move Horizontal", 1);
		EngineHost.RunSeconds(0.25f);
		// A quarter second into the reversal the speed has not grown past 120 while it turns.
		Assert.InRange(body.velocity.magnitude, 0f, 120f);
		EngineHost.RunSeconds(2f);
		Assert.Equal(120f, body.velocity.x, 1);
	}

	[Fact]
	public void EachPlayersJeepAndBulletsTakeItsLayerAndTheOthersShotHurts()
	{
		Scene(Mission.MissionType.jeep, "sean_uniform", "emma_suit");
		EngineHost.RunSeconds(0.6f);
		for (int id = 0; id < 2; id++)
		{
			JeepMovement jeep = Jeep(id);
			// Player 0 starts at x -11 and player 1 at x 11, both at y 20 and z -0.1.
			Assert.Equal(new Vector3(id == 0 ? -11 : 11, 20, -0.1f), jeep.transform.position);
			// Each player's jeep, its targetRotation and its bullets all sit on layer 11 + id.
			Assert.Equal(11 + id, jeep.gameObject.layer);
			Assert.Equal(11 + id, jeep.targetRotation.gameObject.layer);
			Press(ReInput.controllers.GetJoystick(id), "Fire");
		}
		BulletProperties[] bullets = Object.FindObjectsOfType(typeof(BulletProperties)).Cast<BulletProperties>().ToArray();
		// Each Fire press gives exactly one bullet carrying the shooter's id.
		Assert.Equal(new[] { 0, 1 }, bullets.Select(b => b.shooterId).OrderBy(s => s));
		foreach (BulletProperties b in bullets)
			Assert.Equal(11 + b.shooterId, b.gameObject.layer);
		// Player 0's shot, fired right, crosses player 1's jeep: 20 - 2.
		Assert.Equal(100, Jeep(0).characterEnergy);
		Assert.Equal(82, Jeep(1).characterEnergy);
	}

	[Fact]
	public void GrenadesStopAtZero()
	{
		JeepMovement jeep = Spawn("sean_uniform");
		// Four presses with three grenades: the fourth throws nothing and leaves the count at 0.
		for (int i = 0; i < 4; i++)
			Press(ReInput.controllers.GetJoystick(0), "Throw Bomb");
		Assert.Equal(0, jeep.bombQuantity);
		Assert.Equal("0", Text("txtGrenade0"));
		Assert.Equal(3, Count(typeof(HandGrenade)));

		// A grenade pickup is taken and paid once; ammo, which a jeep does not take, pays nothing
		// however often it is driven over.
		new GameObject("txtMoney", typeof(Text));
		Object.Instantiate(Resources.Load<PickupManager>("pickups/Grenade"), jeep.transform.position, Quaternion.identity);
		PickupManager ammo = Object.Instantiate(Resources.Load<PickupManager>("pickups/AmmoPistol"), jeep.transform.position, Quaternion.identity);
		// The ammo pickup is moved 100 away and back twice, so the jeep runs over it again each
		// pass.
		for (int pass = 0; pass < 2; pass++)
		{
			EngineHost.RunFrames(2);
			ammo.transform.position += new Vector3(100, 0, 0);
			EngineHost.RunFrames(2);
			ammo.transform.position -= new Vector3(100, 0, 0);
		}
		// The grenade pickup takes bombs from 0 to 1 and pays 25 once; the ammo pickup's collider
		// stays on.
		Assert.Equal(1, jeep.bombQuantity);
		Assert.Equal(25, GameObject.Find("Mission").GetComponent<Mission>().moneyAmount);
		Assert.True(ammo.GetComponent<BoxCollider>().enabled);
	}

	[Theory]
	[InlineData("sean_uniform", "seanhit")]
	[InlineData("sean_suit", "seanhit")]
	[InlineData("emma_suit", "emmahit")]
	[InlineData("emma_uniform", "emmahit")]
	public void JeepBodyAndHitVoiceFollowTheCharacter(string character, string voice)
	{
		JeepMovement jeep = Spawn(character);
		Assert.Same(jeep.transform.Find("jeep_body_" + character).GetComponent<SpriteRenderer>(), jeep.mySprite);
		EnemyShot(jeep.transform.position, 10);
		// 10 - 2 = 8, so 92 is left.
		Assert.Equal(92, jeep.characterEnergy);
		Assert.Empty(EngineHost.exceptions);
		// One clip must have played on sean_sfx_object, for Emma's characters as well.
		Assert.Equal(voice, GameObject.Find("sean_sfx_object").GetComponent<AudioSource>().played.Single().name);
	}

	[Fact]
	public void ChopperFliesItsRouteWhileItsGunnerAimsFiresAndBombs()
	{
		Scene(Mission.MissionType.special, "sean_uniform");
		ChopperMovement chopper = Chopper();
		ChopperGunControl gun = chopper.GetComponentInChildren<ChopperGunControl>();
		EngineHost.RunSeconds(1f);
		// From SpawnPoint (y 20) toward point0 (y 120) in 6 s, eased in: 1/6 of the time, 4/216 of the way.
		Assert.InRange(chopper.transform.position.y, 21.7f, 22f);
		Assert.Equal("sean_uniform_chopper", gun.mySprite.sprite.name);
		Assert.Equal(3, gun.bombQuantity);

		// Move Horizontal 0.5: acos gives 60 degrees, the gun turns to 90 - 60.
		Controller pad = ReInput.controllers.GetJoystick(0);
		pad.SetAxis("Move Horizontal", 0.5f);
		EngineHost.Frame();
		EngineHost.Frame();
		Assert.Equal(30f, gun.transform.eulerAngles.z, 2);
		pad.PressButton("Fire");
		EngineHost.Frame();
		Assert.True(gun.gunfireAnim.GetComponent<SpriteRenderer>().enabled);
		Assert.True(gun.myAnimator.GetBool("in_shooting"));
		GameObject bullet = GameObject.Find("bullet(Clone)");
		Assert.Equal(0, bullet.GetComponent<BulletProperties>().shooterId);
		Vector3 v = bullet.GetComponent<Rigidbody>().velocity;
		Assert.Equal(-200f, v.x, 1);
		Assert.Equal(346.41f, v.y, 1);
		pad.ReleaseButton("Fire");
		EngineHost.Frame();
		Assert.False(gun.myAnimator.GetBool("in_shooting"));
		for (int i = 0; i < 4; i++)
			Press(pad, "Throw Bomb");
		Assert.Equal(0, gun.bombQuantity);
		Assert.Equal("0", Text("txtGrenade0"));
		Assert.Equal(3, Count(typeof(HandGrenade)));

		// point1..point25 in turn, 4 s a leg after the first 5 s.
		int next = 1;
		// next moves on each time y comes within 0.01 of pointN; it reaches 26 after point25.
		Assert.True(EngineHost.RunUntil(() =>
		{
			if (Mathf.Abs(chopper.transform.position.y - (120 + 100 * next)) < 0.01f)
				next++;
			return next == 26;
		}, 110f));
		// 5 s to point1 plus 24 legs of 4 s makes 101 s from the first second, about 105 s in all;
		// 110 s leaves slack.
		Assert.InRange(Time.time, 104.9f, 105.2f);
		// All route points are at x 0.
		Assert.Equal(0f, chopper.transform.position.x);
		Assert.Empty(EngineHost.exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HitsShowTheDamagedLookOnceBelow250AndDestroyTheChopperAtZeroUnlessGodMode(bool godMode)
	{
		Mission mission = Scene(Mission.MissionType.special);
		ChopperMovement chopper = Chopper(godMode);
		if (godMode)
		{
			// The damage effect set in the Inspector, its name left empty.
			chopper.damagePrefabName = "";
			chopper.damagePrefab = Resources.Load<GameObject>("bullets_explosions/grenade_explosion");
		}
		EngineHost.RunSeconds(0.6f);
		SpriteRenderer body = GameObject.Find("chopper_body").GetComponent<SpriteRenderer>();
		GameObject camera = GameObject.Find("Main Camera");
		for (int hit = 1; hit <= 4; hit++)
		{
			// Each hit costs damage - 3.
			EnemyShot(chopper.transform.position, 103);
			// 103 - 3 = 100 a hit: energy runs 400, 300, 200, 100, text 80% to 20%, bar 32 to 8.
			Assert.Equal(500 - 100 * hit, chopper.energy);
			Assert.Equal(100 - 20 * hit + "%", Text("txtEnergy0"));
			Assert.Equal(40f - 8 * hit, Bar(), 3);
			// Below 250 (hit 3) the body sprite is hidden and one chopper_dead appears; hit 4 adds
			// no second one.
			Assert.Equal(hit < 3, body.enabled);
			Assert.Equal(hit < 3 ? 0 : 1, chopper.GetComponentsInChildren<Transform>().Count(t => t.name == "chopper_dead(Clone)"));
		}
		EnemyShot(chopper.transform.position, 103);
		// The fifth hit takes energy to 0. Without godMode the chopper is destroyed, the camera is
		// detached and the mission plays "failed"; with godMode all of it stays.
		Assert.Equal(godMode, chopper != null);
		Assert.Equal(godMode, camera.transform.parent != null);
		Assert.Equal(godMode ? null : "failed", mission.GetComponent<AudioSource>().clip?.name);
		Assert.Empty(EngineHost.exceptions);
	}
}
