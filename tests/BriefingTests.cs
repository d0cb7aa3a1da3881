/*
 * Drives the briefing scene with simulated controller input and checks joining, character choice
 * and the countdown that loads the next level. Launch starts the host in scene briefing and sets
 * the static GameManager slots, then Build creates the named objects the scene scripts look up and
 * wires the per-player panels, marks and stat tables into CharacterSelect and PlayerSelect. Press
 * holds a button for one frame and releases it for the next. The assertions then read the static
 * slots, the panel and mark objects and the surviving sound copies. Every test calls Launch first,
 * because the slots are static and outlive each scene.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// CharacterSelect joins the players, PlayerSelect with Briefing picks the character and
// counts down to the mission, in scene "briefing".
public class BriefingTests
{
	/// <summary>
	/// The order is shared by playerImage, playerDisplayName and playerStats: index 1, sean_suit,
	/// gets the stats built from k = 2, so speed 2 and urban stealth 42.
	/// </summary>
	static readonly string[] characters = { "sean_uniform", "sean_suit", "emma_suit", "emma_uniform" };
	CharacterSelect select;
	Briefing briefing;
	readonly GameObject[] panels = new GameObject[2];
	readonly PlayerSelect[] players = new PlayerSelect[2];
	/// <summary>
	/// First index is the player; second is 0 for the keyboard mark and 1 for the joystick mark,
	/// which is the mark argument of AssertJoined.
	/// </summary>
	readonly GameObject[,] marks = new GameObject[2, 2];
	static Controller Keyboard { get { return ReInput.controllers.Keyboard; } }
	static GameManager.GameCharacter[] Slots { get { return GameManager.playerCharacter; } }

	/// <summary>
	/// The object is parented before SetActive, so one made inactive is switched off only after it
	/// sits under its parent.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}

	// A first launch straight into the briefing, slots initialised as the splash leaves them.
	void Launch()
	{
		// Order matters: the slots are initialised after the host starts the scene, and progress 3
		// is what makes the countdown tests expect scene level3.
		TestHost.FirstLaunch("briefing");
		GameManager.InitializePlayers();
		GameManager.progress = 3;
		Build();
	}

	// The objects of scene "briefing" that the scripts look for.
	void Build()
	{
		briefing = Make("BriefingManager").AddComponent<Briefing>();
		GameObject sfx = Make("sfx_object");
		sfx.AddComponent<AudioSource>();
		SFXObject clips = sfx.AddComponent<SFXObject>();
		clips.tick = new AudioClip { name = "tick" };
		clips.click = new AudioClip { name = "click" };
		clips.mmenu_navigate = new AudioClip { name = "mmenu_navigate" };
		Make("Counter").AddComponent<Text>();
		Make("black_fade").AddComponent<Image>().color = new Color(0, 0, 0, 0);
		select = Make("CharacterSelect").AddComponent<CharacterSelect>();
		for (int i = 0; i < 2; i++)
		{
			Make("waitingPlayer" + (i + 1)).AddComponent<Text>();
			// Panels start inactive; AssertJoined requires the joining player's panel to be
			// active.
			GameObject panel = panels[i] = Make("PanelPlayer" + (i + 1), null, false);
			GameObject confirm = Make("ConfirmPlayer" + (i + 1), panel.transform);
			confirm.AddComponent<Text>();
			marks[i, 0] = Make("ConfirmKeyboard", confirm.transform, false);
			marks[i, 1] = Make("ConfirmJoystick", confirm.transform, false);
			PlayerSelect p = players[i] = panel.AddComponent<PlayerSelect>();
			p.playerId = i;
			p.placeholder = Make("Placeholder", panel.transform).AddComponent<Image>();
			p.textPlaceholder = Make("Name", panel.transform).AddComponent<Text>();
			p.playerStatsText = Make("Stats", panel.transform);
			p.playerStatsText.AddComponent<Text>();
			// Each image gets its own new Sprite, so Assert.Same on placeholder.sprite tells which
			// character is shown.
			p.playerImage = characters.Select(n => Make(n, panel.transform, false).AddComponent<SpriteRenderer>()).ToArray();
			foreach (SpriteRenderer r in p.playerImage)
				r.sprite = new Sprite();
			p.playerDisplayName = characters;
			// k runs from 1 to 4, giving e.g. emma_uniform (k = 4) nature stealth 34.
			p.playerStats = Enumerable.Range(1, 4).Select(k => new PlayerSelect.PlayerStats { speedParameter = k, bulletResistance = 10 + k, grenadeResistance = 20 + k, natureStealth = 30 + k, urbanStealth = 40 + k }).ToArray();
			p.mobileSelectLeft = Make("Left", panel.transform, false);
			p.mobileSelectRight = Make("Right", panel.transform, false);
			p.mobileStartGame = Make("Start", panel.transform, false);
		}
		// The controller-type marks are passed in player order, keyboard before joystick, matching
		// marks.
		select.panelPlayer1 = panels[0];
		select.panelPlayer2 = panels[1];
		select.pl1ConfirmKeyboard = marks[0, 0];
		select.pl1ConfirmJoystick = marks[0, 1];
		select.pl2ConfirmKeyboard = marks[1, 0];
		select.pl2ConfirmJoystick = marks[1, 1];
	}

	// A press seen in one frame, then the release.
	static void Press(Controller c, string action, bool negative = false)
	{
		// The press and the release each get their own frame, so every call leaves the button up
		// for the next one.
		if (negative)
			c.PressNegativeButton(action);
		else
			c.PressButton(action);
		EngineHost.Frame();
		c.ReleaseButton(action);
		EngineHost.Frame();
	}

	// The clips of the sound copies Briefing made that are not yet destroyed.
	static string[] Sounds()
	{
		// Only copies named BriefingManager_sfx_object are counted, so the sfx_object built by
		// Build is left out.
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>()
			.Where(a => a.name == "BriefingManager_sfx_object").Select(a => a.clip.name).ToArray();
	}

	/// <summary>
	/// type and id are the expected controller type and controller number; mark picks the mark that
	/// must be on while the other stays off.
	/// </summary>
	void AssertJoined(int i, string type, int id, int mark)
	{
		Assert.True(Slots[i].characterAssigned);
		Assert.Equal(type, Slots[i].characterControllerType);
		Assert.Equal(id, Slots[i].characterControllerID);
		Assert.True(panels[i].activeSelf);
		Assert.Null(GameObject.Find("waitingPlayer" + (i + 1)));
		Assert.True(marks[i, mark].activeSelf);
		Assert.False(marks[i, 1 - mark].activeSelf);
	}

	[Fact]
	public void FirstPressOfEachDeviceJoinsAPlayer()
	{
		Launch();
		// A press right after launch joins nobody; the same press after 0.25 s of run time does.
		Press(Keyboard, "Fire");
		Assert.False(Slots[0].characterAssigned);

		EngineHost.RunSeconds(0.25f);
		Press(Keyboard, "Fire");
		AssertJoined(0, "Keyboard", 0, 0);
		Assert.False(Slots[1].characterAssigned);
		Assert.NotNull(GameObject.Find("waitingPlayer2"));
		// One click per join: the second join below makes two.
		Assert.Equal(new[] { "click" }, Sounds());

		Press(ReInput.controllers.GetJoystick(0), "Confirm");
		AssertJoined(1, "Joystick", 0, 1);
		Assert.Equal(new[] { "click", "click" }, Sounds());
		// Both players joined but neither confirmed, so the countdown has not started.
		Assert.False(briefing.counterStarted);
	}

	[Fact]
	public void KeyboardOrOneJoystickNeverTakesBothSlotsButASecondJoystickDoes()
	{
		Launch();
		EngineHost.RunSeconds(0.25f);
		// The keyboard's second press does not join player 2, even with another action.
		Press(Keyboard, "Fire");
		Press(Keyboard, "Confirm");
		AssertJoined(0, "Keyboard", 0, 0);
		Assert.False(Slots[1].characterAssigned);
		Assert.False(panels[1].activeSelf);

		// Launch again gives fresh slots and a newly built scene within the same test.
		Launch();
		EngineHost.RunSeconds(0.25f);
		// Joystick 1 takes slot 0 first, so joystick 0 still joins slot 1 afterwards.
		Press(ReInput.controllers.GetJoystick(1), "Fire");
		Press(ReInput.controllers.GetJoystick(1), "Confirm");
		AssertJoined(0, "Joystick", 1, 1);
		Assert.False(Slots[1].characterAssigned);

		Press(ReInput.controllers.GetJoystick(0), "Fire");
		AssertJoined(1, "Joystick", 0, 1);
	}

	[Fact]
	public void PlayerCyclesCharactersAndConfirmCountsDownToTheLevel()
	{
		Launch();
		EngineHost.RunSeconds(0.25f);
		Press(Keyboard, "Fire");
		Assert.Equal("sean_uniform", Slots[0].characterName);
		Assert.False(briefing.counterStarted);

		// The positive direction steps forward: sean_uniform to sean_suit.
		Press(Keyboard, "Move Horizontal");
		Assert.Equal("sean_suit", Slots[0].characterName);
		Assert.Equal(2, Slots[0].speedParameter);
		Assert.Equal(42, Slots[0].urbanStealth);
		Assert.Same(players[0].playerImage[1].sprite, players[0].placeholder.sprite);
		// Stat lines are label plus value with no space, joined by CR LF.
		Assert.Equal("Speed2\r\nBullet resistance12\r\nGrenade resistance22\r\nNature stealth32\r\nUrban stealth42",
			players[0].playerStatsText.GetComponent<Text>().text);
		Assert.Contains("mmenu_navigate", Sounds());
		// Two steps back from index 1 wrap past 0 to index 3, emma_uniform; one step forward then
		// wraps to 0.
		Press(Keyboard, "Move Horizontal", true);
		Press(Keyboard, "Move Horizontal", true);
		Assert.Equal("emma_uniform", Slots[0].characterName);
		Assert.Equal(34, Slots[0].natureStealth);
		Press(Keyboard, "Move Horizontal");
		Assert.Equal("sean_uniform", Slots[0].characterName);

		Press(Keyboard, "Confirm");
		Text counter = GameObject.Find("Counter").GetComponent<Text>();
		Image fade = GameObject.Find("black_fade").GetComponent<Image>();
		Assert.True(briefing.counterStarted);
		// The counter shows 5 at once on confirm, 2 after 3.5 s, then drops by one each second;
		// the fade becomes opaque only at 0.
		Assert.Equal("5", counter.text);
		Assert.Contains("tick", Sounds());
		EngineHost.RunSeconds(3.5f);
		Assert.Equal("2", counter.text);
		Assert.Equal(0f, fade.color.a);
		EngineHost.RunSeconds(1f);
		Assert.Equal("1", counter.text);
		EngineHost.RunSeconds(1f);
		Assert.Equal("0", counter.text);
		Assert.Equal(1f, fade.color.a);
		Assert.Equal("briefing", SceneManager.GetActiveScene().name);
		// The level is loaded at most a second after the counter reaches 0, not at that moment.
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "level3", 1f));
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void ConfirmCountsOnlyFromThePlayersOwnDeviceTypeAndStartsOneCountdown()
	{
		// A first visit leaves the keyboard with Rewired player 0, as players outlive the scene.
		Launch();
		EngineHost.RunSeconds(0.25f);
		Press(Keyboard, "Fire");
		// Reloading the scene keeps the slots; Build must run again after the frame so the scripts
		// find their objects.
		SceneManager.LoadScene("briefing");
		EngineHost.Frame();
		Build();
		EngineHost.RunSeconds(0.25f);
		Controller joystick = ReInput.controllers.GetJoystick(0);
		// With the keyboard taken by Rewired player 0 on the earlier visit, the joystick now joins
		// slot 0.
		Press(joystick, "Fire");
		AssertJoined(0, "Joystick", 0, 1);

		// Rewired player 0 still reads the keyboard, but it is not player 1's device type: the press joins player 2 only.
		Press(Keyboard, "Fire");
		AssertJoined(1, "Keyboard", 0, 0);
		Assert.False(briefing.counterStarted);

		// After 2 s, the joystick press confirms player 1 and the keyboard Confirm confirms player
		// 2; only one tick sound means only one countdown.
		EngineHost.RunSeconds(2f);
		Press(joystick, "Fire");
		Press(Keyboard, "Confirm");
		Assert.True(briefing.counterStarted);
		Assert.Equal(new[] { "tick" }, Sounds());
		// 6.1 s covers the full countdown plus the delay before the level loads.
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "level3", 6.1f));
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void MobileClaimsPlayerOneWithTouchControlsAndItsStartButtonCountsDown()
	{
		Launch();
		// The edition is set before any frame runs, so the first 0.25 s already gives slot 0 to
		// the Custom controller.
		GameManager.gameEdition = "Mobile";
		EngineHost.RunSeconds(0.25f);
		Assert.True(Slots[0].characterAssigned);
		Assert.Equal("Custom", Slots[0].characterControllerType);
		Assert.Null(GameObject.Find("waitingPlayer1"));
		Assert.Equal("Press fire to join", GameObject.Find("ConfirmPlayer1").GetComponent<Text>().text);
		Assert.Equal(new[] { "click" }, Sounds());
		Assert.True(players[0].mobileStartGame.activeSelf);
		// With player 1 claimed on mobile, a keyboard press does not join player 2.
		Press(Keyboard, "Fire");
		Assert.False(Slots[1].characterAssigned);

		// Left from index 0 wraps to the last character.
		players[0].MobileSelectLeft();
		Assert.Equal("emma_uniform", Slots[0].characterName);

		// The tap on the start button is a touch on the custom controller, then the button's call.
		ReInput.controllers.GetCustomController(0).PressButton("Confirm");
		EngineHost.Frame();
		players[0].MobileStartGame();
		Assert.True(briefing.counterStarted);
		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "level3", 6.1f));
		Assert.Empty(EngineHost.exceptions);
	}
}
