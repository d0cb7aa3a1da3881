/*
 * Builds a mission scene for tests. Build launches the level, resets input, sets GameManager for
 * single mode with one or two assigned slots, creates the named scene objects, and adds Mission
 * last. Prop adds destructible props, optionally as objectives. Start then runs past the mission
 * start and returns the players Mission spawned.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets._2D;

// Builds, in code, the objects of a levelN scene that Mission, CharacterMovement, CharacterShoot and
// CameraTarget look for; the players come from the real prefab, spawned by Mission.
public static class MissionScene
{
	public static GameObject Add(string name, Vector3 position, params Type[] components)
	{
		// The components are attached at construction, so they exist before any later setup
		// touches them.
		GameObject go = new GameObject(name, components);
		go.transform.position = position;
		return go;
	}

	/// <summary>A mission scene of level N entered from the menus; slot 0 on the keyboard, slot 1 (if any) on joystick 1.</summary>
	public static Mission Build(int level, int players, int objectives)
	{
		TestHost.FirstLaunch("level" + level);
		// Clears controller state left by an earlier test.
		ReInput.Reset();
		GameManager.fromSplash = true;
		GameManager.progress = level;
		GameManager.gameMode = GameManager.GameMode.single;
		GameManager.InitializePlayers();
		// Slot 0 takes controller id 0 on the keyboard; slot 1 takes id 1 on a joystick.
		for (int i = 0; i < players; i++)
		{
			GameManager.playerCharacter[i].characterAssigned = true;
			GameManager.playerCharacter[i].characterControllerID = i;
			GameManager.playerCharacter[i].characterControllerType = i == 0 ? "Keyboard" : "Joystick";
			GameManager.playerCharacter[i].characterName = i == 0 ? "sean_uniform" : "emma_suit";
		}
		// The mouse is placed at the right edge, mid-height, before the players exist.
		EngineHost.SetMousePosition(new Vector3(Screen.width, Screen.height / 2, 0));

		Add("EventSystem", Vector3.zero, typeof(EventSystem));
		Add("sfx_object", Vector3.zero, typeof(AudioSource), typeof(SFXObject));
		Add("SpawnPoint", Vector3.zero);
		Add("DeathPoint", Vector3.zero);
		GameObject cam = Add("Main Camera", new Vector3(0, 0, -10), typeof(Camera), typeof(Camera2DFollow));
		cam.tag = "MainCamera";
		cam.GetComponent<Camera2DFollow>().target = Add("CameraTarget", Vector3.zero, typeof(CameraTarget)).transform;
		Add("imgMissionBlack", Vector3.zero, typeof(Image));
		Add("bckMissionAccomplished", Vector3.zero, typeof(Image));
		Add("txtMissionName", Vector3.zero, typeof(Text), typeof(TextTyper));
		Add("txtMissionAccomplished", Vector3.zero, typeof(Text), typeof(TextTyper));
		for (int i = 1; i <= objectives; i++)
			Add("txtMissionObjective" + i, Vector3.zero, typeof(Text), typeof(TextTyper));
		// Runs after every text with a TextTyper exists, so each one types in 0.2 s.
		foreach (UnityEngine.Object typer in UnityEngine.Object.FindObjectsOfType(typeof(TextTyper)))
			((TextTyper)typer).typeTime = 0.2f;
		// Both HUD sets, suffixes 0 and 1, are built whatever the player count.
		for (int i = 0; i < 2; i++)
		{
			Add("face_placeholder" + i, Vector3.zero);
			Add("face_placeholder_avatar" + i, Vector3.zero, typeof(Image));
			Add("weapon_icon" + i, Vector3.zero, typeof(Image));
			Add("energy_bar" + i, Vector3.zero, typeof(RectTransform));
			foreach (string text in new[] { "txtEnergy", "txtAmmo", "txtGrenade", "txtSpecial" })
				Add(text + i, Vector3.zero, typeof(Text));
		}

		// The finish marker is a 20-unit trigger box at (-11, 150).
		GameObject finish = Add("marker_finish", new Vector3(-11, 150, -0.1f), typeof(Objective), typeof(LevelFinish), typeof(SpriteRenderer), typeof(BoxCollider));
		finish.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
		finish.GetComponent<BoxCollider>().isTrigger = true;
		finish.GetComponent<BoxCollider>().size = new Vector3(20, 20, 20);

		// Added last so the objects above already exist when Mission starts.
		GameObject mission = Add("Mission", Vector3.zero, typeof(AudioSource), typeof(Mission));
		return mission.GetComponent<Mission>();
	}

	/// <summary>A prop tagged "prop" that bullets destroy; an objective when asked.</summary>
	public static PropLife Prop(string name, Vector3 position, int energy, bool objective)
	{
		GameObject prop = Add(name, position, typeof(SpriteRenderer), typeof(BoxCollider), typeof(PropLife));
		if (objective)
		{
			// Only objective props get an Objective, with their own name as alias.
			prop.AddComponent<Objective>().missionObjective = Objective.ObjectiveType.Destroy;
			prop.GetComponent<Objective>().alias = name;
		}
		prop.tag = "prop";
		prop.GetComponent<BoxCollider>().size = new Vector3(20, 20, 20);
		prop.GetComponent<PropLife>().energy = energy;
		prop.GetComponent<PropLife>().moneyValue = 100;
		prop.GetComponent<PropLife>().fireType = "";
		prop.GetComponent<PropLife>().propExplosionName = "grenade_explosion";
		return prop.GetComponent<PropLife>();
	}

	/// <summary>Runs the mission start (0.5 s) until the players have started.</summary>
	public static CharacterMovement[] Start()
	{
		// 0.6 s outlasts the 0.5 s mission start.
		EngineHost.RunSeconds(0.6f);
		GameObject p1 = GameObject.Find("Player1");
		// Returns one player, or two when Player1 was spawned.
		return p1 == null ? new[] { Player(0) } : new[] { Player(0), p1.GetComponent<CharacterMovement>() };
	}

	public static CharacterMovement Player(int id) { return GameObject.Find("Player" + id).GetComponent<CharacterMovement>(); }

	public static Controller Keyboard { get { return ReInput.controllers.Keyboard; } }
}
