/*
 * Drives the menu scripts through the test host. These include the main menu, language switching,
 * options, the in-mission pause and its dialogs, level select, mission failed, debriefing,
 * credits, the HUD, sound effects and typed text. Each test starts a scene with a TestHost launch,
 * creates the objects the scripts reference or find by name, then steps EngineHost frames or
 * seconds. It then asserts on GameManager's static fields, PlayerPrefs, the active scene name and
 * the EventSystem selection. Objects are created before the first EngineHost.Frame so the scripts
 * see them when that frame runs.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using State = GameManager.GameState;

// Menus, language and settings.
public class MenuTests
{
	static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		// Parenting matters for dialog buttons: a child follows its parent's active state, so
		// CancelButton and closeLanguageButton are hidden along with their dialog.
		if (parent != null)
			go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// Returns the component rather than the object, so callers reach the object through
	/// .gameObject and can chain another AddComponent.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	/// <summary>
	/// Read through EventSystem.current on every access, so it reflects whichever EventSystem
	/// exists after a scene load.
	/// </summary>
	static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }

	static string Active { get { return SceneManager.GetActiveScene().name; } }

	// A scene with what every menu script finds: the EventSystem and sfx_object.
	static void Scene(string name, bool relaunch = false)
	{
		// Relaunch keeps what was saved, which repeated debriefings rely on; FirstLaunch starts
		// without it.
		if (relaunch)
			TestHost.Relaunch(name);
		else
			TestHost.FirstLaunch(name);
		Add<EventSystem>("EventSystem");
		// This object is the one the menus clone for sounds. After two sound calls the main menu
		// test counts three SFXObject instances: this one plus two clones.
		Add<AudioSource>("sfx_object").gameObject.AddComponent<SFXObject>();
	}

	static void Cancel()
	{
		// One frame after the press lets the scripts' update read Cancel; without it the state
		// asserts would still see the old state.
		EngineHost.PressButton("Cancel");
		EngineHost.Frame();
	}

	/// <summary>
	/// A scene change requested by a menu call only shows in Active after this frame.
	/// </summary>
	static void Load() { EngineHost.Frame(); }

	// A prefab of menus/ instantiated and named as Mission and the menus do.
	static T Menu<T>(string name) where T : Component
	{
		// Unity appends "(Clone)" to instantiated names, so the rename is what lets
		// GameObject.Find("Options") and similar lookups work.
		GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>("menus/" + name), Vector3.zero, Quaternion.identity);
		go.name = name;
		return go.GetComponent<T>();
	}

	// The mmenu objects MMenuManager references or finds by name.
	static MMenuManager MainMenu()
	{
		MMenuManager menu = Add<MMenuManager>("MMenuManager");
		menu.totalScore = Add<Text>("txtScore").gameObject;
		menu.halloweenDecoration = Obj("halloween");
		menu.confirmationExitGame = Obj("ConfirmationExit");
		Add<Button>("CancelButton", menu.confirmationExitGame);
		// The exit and language dialogs start inactive, so the tests can check that Cancel and the
		// language button open them.
		menu.confirmationExitGame.SetActive(false);
		menu.canvasUILangugage = Obj("CanvasUILanguage");
		Add<Button>("closeLanguageButton", menu.canvasUILangugage);
		menu.canvasUILangugage.SetActive(false);
		menu.buttonCanvasChangeLanguage = Obj("ButtonCanvasLanguage");
		// The flag image sits under the language canvas button, and its sprite name shows the
		// current language, e.g. flag_en.
		menu.buttonChangeLangugage = Add<Image>("btn_language_change", menu.buttonCanvasChangeLanguage).gameObject;
		// btn_Options is not assigned to a field; the options test finds it by name as the
		// selection after Options closes.
		Add<Button>("btn_Options");
		// Initial selection; the main menu test expects btn_Exit selected after the first frame.
		EventSystem.current.firstSelectedGameObject = Add<Button>("btn_Exit").gameObject;
		return menu;
	}

	static T Localized<T>(string name, string key) where T : Component
	{
		T c = Add<T>(name);
		// The key is set right after the component is added and before any frame, so the first
		// frame localizes with it.
		c.gameObject.AddComponent<LocalizationObject>().localizationKey = key;
		return c;
	}

	[Fact]
	public void MainMenuShowsScoreAndRoutesButtonsAndCancel()
	{
		Scene("mmenu");
		// Set before the menu exists so the first frame shows the score text, here "Score: 1234".
		GameManager.gameScore = 1234;
		MMenuManager menu = MainMenu();
		EngineHost.Frame();
		Assert.Equal("Score: 1234", menu.totalScore.GetComponent<Text>().text);
		DateTime d = DateTime.Today;
		// Recomputes the same date window the decoration follows, so the assert holds on any day
		// the test runs.
		Assert.Equal(d.Month == 10 && d.Day >= 29 || d.Month == 11 && d.Day == 1, menu.halloweenDecoration.activeSelf);
		// No edition is set in this test, so the language button stays hidden; with the Mobile
		// edition it is shown.
		Assert.False(menu.buttonCanvasChangeLanguage.activeSelf);
		Assert.Equal("btn_Exit", Selected.name);

		// The first Cancel opens the exit confirmation and selects its CancelButton. The second
		// closes it and restores menu state and the btn_Exit selection.
		Cancel();
		Assert.Equal(State.confirmation, GameManager.gameState);
		Assert.True(menu.confirmationExitGame.activeSelf);
		Assert.Equal("CancelButton", Selected.name);
		Cancel();
		Assert.Equal(State.menu, GameManager.gameState);
		Assert.False(menu.confirmationExitGame.activeSelf);
		Assert.Equal("btn_Exit", Selected.name);

		menu.OnOptions();
		// OnOptions instantiates the Options prefab, and SliderSFX is selected only after the next
		// frame.
		EngineHost.Frame();
		Assert.Equal(State.options, GameManager.gameState);
		Assert.Equal("SliderSFX", Selected.name);
		Cancel();
		// Closing waits some time before Options is gone, so Find would still return it right
		// after Cancel; 0.3 s is enough.
		EngineHost.RunSeconds(0.3f);
		Assert.Null(GameObject.Find("Options"));
		Assert.Equal(State.menu, GameManager.gameState);
		Assert.Equal("btn_Options", Selected.name);
		// Clearing the selection and running a frame shows the menu selects btn_Options again
		// rather than leaving nothing selected.
		EventSystem.current.SetSelectedGameObject(null);
		EngineHost.Frame();
		Assert.Equal("btn_Options", Selected.name);

		menu.OnPlayNavigateSound();
		menu.OnPlayConfirmSound();
		// Each sound call clones sfx_object under the menu's name, so two calls give the original
		// plus two clones.
		Assert.Equal(3, Object.FindObjectsOfType(typeof(SFXObject)).Length);
		Assert.Equal("MMenuManager_sfx_object", Object.FindObjectsOfType(typeof(SFXObject))[2].name);
		menu.OnGoToURL("https://example.org/");
		menu.OnOpenSurvey();
		// Application.openedURLs records both URLs in call order; the survey opens a fixed store
		// search.
		Assert.Equal(new[] { "https://example.org/", "http://store.steampowered.com/search/?term=gamestudio" }, Application.openedURLs);
		menu.OnExitConfirmationYes();
		// Quitting is only recorded in Application.isQuitting, so the test can keep using the menu
		// afterwards.
		Assert.True(Application.isQuitting);

		// Each scene call needs Load before Active changes. The network and start calls also set
		// GameManager.gameMode, to multi and to single respectively.
		menu.OnStartNetwork();
		Load();
		Assert.Equal("multiplayer", Active);
		Assert.Equal(GameManager.GameMode.multi, GameManager.gameMode);
		menu.OnOpenCredits();
		Load();
		Assert.Equal("credits", Active);
		menu.OnStartGame();
		Load();
		Assert.Equal("levelselect", Active);
		Assert.Equal(GameManager.GameMode.single, GameManager.gameMode);
	}

	[Fact]
	public void LanguageChangeRelocalizesEnabledObjectsAndTheFlagAlsoAfterASceneLoad()
	{
		Scene("mmenu");
		// The Mobile edition makes the language button visible, which the main menu test without
		// an edition does not.
		GameManager.gameEdition = "Mobile";
		MMenuManager menu = MainMenu();
		Text text = Localized<Text>("txtA", "txt_level");
		TextMesh mesh = Localized<TextMesh>("meshA", "txt_mission");
		Text off = Localized<Text>("txtOff", "txt_level");
		EngineHost.Frame();
		// Disabled after its first localization, this text keeps "Level" when the language
		// changes, because only enabled LocalizationObjects update.
		off.GetComponent<LocalizationObject>().enabled = false;
		Image flag = menu.buttonChangeLangugage.GetComponent<Image>();
		Assert.True(menu.buttonCanvasChangeLanguage.activeSelf);
		Assert.Equal("flag_en", flag.sprite.name);
		Assert.Equal("Level", text.text);

		menu.OnChangeLanguageShow();
		Assert.Equal(State.language, GameManager.gameState);
		Assert.Equal("closeLanguageButton", Selected.name);
		// OnChangeLanguage takes effect without a frame: it sets gameLanguage, saves it under
		// game_language, relocalizes Text and TextMesh alike, and swaps the flag to flag_cn.
		menu.OnChangeLanguage("cn");
		Assert.Equal("cn", GameManager.gameLanguage);
		Assert.Equal("cn", PlayerPrefs.GetString("game_language"));
		Assert.Equal("关卡", text.text);
		Assert.Equal("任务", mesh.text);
		Assert.Equal("Level", off.text);
		Assert.Equal("flag_cn", flag.sprite.name);
		// Cancel closes the language canvas and returns both state and selection to the language
		// button.
		Cancel();
		Assert.Equal(State.menu, GameManager.gameState);
		Assert.False(menu.canvasUILangugage.activeSelf);
		Assert.Equal("btn_language_change", Selected.name);

		// After the load, new objects take the saved cn language on their first frame. The sized
		// text uses cnSize 20 and cnSpacing 1.5, and the level button builds the cn word for level
		// followed by lvlNo 7.
		SceneManager.LoadScene("levelselect");
		Load();
		LanguageSpecificSettings sized = Add<Text>("txtSized").gameObject.AddComponent<LanguageSpecificSettings>();
		sized.enSize = 10;
		sized.enSpacing = 1;
		sized.cnSize = 20;
		sized.cnSpacing = 1.5f;
		Text button = Add<Text>("txtLevel");
		button.gameObject.AddComponent<LevelButtonLocalization>().lvlNo = 7;
		Text fresh = Localized<Text>("txtB", "txt_mission");
		EngineHost.Frame();
		Assert.Equal(20, sized.GetComponent<Text>().fontSize);
		Assert.Equal(1.5f, sized.GetComponent<Text>().lineSpacing);
		Assert.Equal("关卡 7", button.text);
		GameManager.gameLanguage = "rs";
		// The broadcast relocalizes LocalizationObjects, here to "Misija" for rs. The sized text
		// only changes when SetTextProperties is called, and with rs it falls to the en values,
		// size 10.
		Messenger.Broadcast("language changed");
		Assert.Equal("Misija", fresh.text);
		sized.SetTextProperties();
		Assert.Equal(10, sized.GetComponent<Text>().fontSize);
	}

	[Fact]
	public void RefusedLanguageCodesKeepTheLanguageButAreSavedAndBroadcast()
	{
		Scene("mmenu");
		GameManager.gameEdition = "Mobile";
		GameManager.gameLanguage = "rs";
		MMenuManager menu = MainMenu();
		Text text = Localized<Text>("txtA", "txt_mission");
		EngineHost.Frame();
		// Each code is refused: "de" is unsupported, "EN" differs by case, and "sr" is not the rs
		// code the game uses.
		foreach (string code in new[] { "de", "EN", "sr" })
		{
			// The text and the saved key are cleared first, so the asserts prove the call still
			// saves "rs" and broadcasts a relocalization even though the language stays rs.
			text.text = "";
			PlayerPrefs.DeleteKey("game_language");
			menu.OnChangeLanguage(code);
			Assert.Equal("rs", GameManager.gameLanguage);
			Assert.Equal("rs", PlayerPrefs.GetString("game_language"));
			Assert.Equal("Misija", text.text);
			Assert.Equal("flag_rs", menu.buttonChangeLangugage.GetComponent<Image>().sprite.name);
		}
	}

	[Fact]
	public void OptionsFromTheMenuSetVolumesScreenGoreAndReset()
	{
		Scene("mmenu");
		// OnFirstStart sets defaults; music stays at its 0.5 default while sfx and gore are
		// overridden, showing Options reads GameManager when it opens.
		GameManager.OnFirstStart();
		GameManager.sfxVolume = 0.3f;
		GameManager.goreOff = 1;
		MMenuManager menu = MainMenu();
		EngineHost.Frame();
		menu.OnOptions();
		EngineHost.Frame();
		OptionsManager options = GameObject.Find("Options").GetComponent<OptionsManager>();
		Assert.Equal(0.3f, options.sfxSlider.value);
		Assert.Equal(0.5f, options.musicSlider.value);
		Assert.True(options.fullscreen.isOn);
		Assert.True(options.goreoff.isOn);
		// Opened from the main menu, Options hides the mission-only main menu and retry buttons
		// and shows reset progress.
		Assert.False(options.mainMenuButton.activeSelf);
		Assert.False(options.retryButton.activeSelf);
		Assert.True(options.resetProgressButton.activeSelf);

		int updates = 0;
		// Counts "update volume" broadcasts: one per ChangeSFX or ChangeMusic call gives 2. The
		// listener is removed before the assert so later calls are not counted.
		Callback count = () => updates++;
		Messenger.AddListener("update volume", count);
		options.sfxSlider.value = 0.8f;
		options.ChangeSFX();
		options.musicSlider.value = 0.1f;
		options.ChangeMusic();
		Messenger.RemoveListener("update volume", count);
		Assert.Equal(2, updates);
		Assert.Equal(0.8f, GameManager.sfxVolume);
		Assert.Equal(0.1f, GameManager.musicVolume);
		// The handlers read the toggle and slider values, so each value is set before its handler
		// is called; windowed mode gives 1280x720.
		options.fullscreen.isOn = false;
		options.SwitchFullscreen();
		Assert.False(GameManager.fullscreen);
		Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
		options.goreoff.isOn = false;
		options.SwitchGore();
		Assert.Equal(0, GameManager.goreOff);

		// Each sub-dialog moves state and selection, and closing it returns to options with the
		// button that opened it selected.
		options.OnShowControls();
		Assert.Equal(State.controls, GameManager.gameState);
		Assert.Equal("BackButton", Selected.name);
		options.OnCloseControls();
		Assert.Equal(State.options, GameManager.gameState);
		Assert.False(options.controlsDialog.activeSelf);
		Assert.Equal("SliderSFX", Selected.name);
		options.OnShowReset();
		Assert.Equal(State.reset, GameManager.gameState);
		Assert.Equal("CancelButton", Selected.name);
		Cancel();
		Assert.Equal(State.options, GameManager.gameState);
		Assert.False(options.resetConfirmationDialog.activeSelf);
		Assert.Equal("ResetButton", Selected.name);

		// Seeds a cleared level so the reset shows wiping it. The reset also restores fullscreen
		// and the 0.5 sfx volume and keeps the options state and ResetButton selection.
		PlayerPrefs.SetInt("level3", 1);
		options.OnShowReset();
		options.OnReset();
		Assert.Equal(0, PlayerPrefs.GetInt("level3"));
		Assert.Equal(1, PlayerPrefs.GetInt("fullscreen"));
		Assert.True(Screen.fullScreen);
		Assert.Equal(0.5f, GameManager.sfxVolume);
		Assert.Equal(State.options, GameManager.gameState);
		Assert.Equal("ResetButton", Selected.name);

		options.sfxSlider.value = 0.6f;
		options.ChangeSFX();
		// The slider change is written to sfx_volume in PlayerPrefs by the time Options has
		// closed, 0.3 s later.
		options.CloseOptions();
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("sfx_volume"));
		Assert.Equal(State.menu, GameManager.gameState);
		Assert.Null(GameObject.Find("Options"));
		Assert.Equal("btn_Options", Selected.name);
	}

	[Fact]
	public void OptionsInAMissionAskBeforeLeavingAndRestartTheMission()
	{
		// Opened in a level scene, Options uses the ingame_options state and swaps reset progress
		// for main menu and retry.
		Scene("level3");
		OptionsManager options = Menu<OptionsManager>("Options");
		EngineHost.Frame();
		Assert.Equal(State.ingame_options, GameManager.gameState);
		Assert.True(options.mainMenuButton.activeSelf);
		Assert.True(options.retryButton.activeSelf);
		Assert.False(options.resetProgressButton.activeSelf);
		EventSystem.current.SetSelectedGameObject(null);
		// With no selection, Options selects SliderSFX again within 0.25 s.
		EngineHost.RunSeconds(0.25f);
		Assert.Equal("SliderSFX", Selected.name);

		options.BackToMain();
		Assert.Equal(State.ingame_confirmation, GameManager.gameState);
		Assert.True(options.confirmationDialog.activeSelf);
		Assert.Equal("CancelButton", Selected.name);
		options.OnConfirmationDialogCancel();
		Assert.Equal(State.ingame_options, GameManager.gameState);
		Assert.False(options.confirmationDialog.activeSelf);

		// Time is paused as in a mission pause. Options is still present at 0.45 s and gone by
		// 0.55 s, with level3 reloaded in restart state.
		Time.timeScale = 0;
		options.OnRestartMission();
		EngineHost.RunSeconds(0.45f);
		Assert.NotNull(GameObject.Find("Options"));
		EngineHost.RunSeconds(0.1f);
		Assert.Null(GameObject.Find("Options"));
		Assert.Equal("level3", Active);
		Assert.Equal(State.restart, GameManager.gameState);

		// The reload left no EventSystem from Scene, so one is added before reopening Options.
		Add<EventSystem>("EventSystem");
		options = Menu<OptionsManager>("Options");
		EngineHost.Frame();
		Time.timeScale = 0;
		options.BackToMain();
		options.OnConfirmationDialogYes();
		Load();
		Assert.Equal("mmenu", Active);
		// Confirming the return to the main menu loads mmenu, sets timeScale back to 1 and leaves
		// sfx_volume saved.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(PlayerPrefs.HasKey("sfx_volume"));
	}

	[Fact]
	public void CancelInAMissionPausesWithOneOptionsMenuAndResumes()
	{
		Scene("level3");
		Add<EscManager>("EscManager");
		GameManager.gameState = State.mission;
		Cursor.visible = false;
		// In mission state, Cancel instantiates Options, pauses time and shows the cursor at once.
		// The state becomes ingame_options only after the next frame.
		Cancel();
		Assert.Single(Object.FindObjectsOfType(typeof(OptionsManager)));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Cursor.visible);
		EngineHost.Frame();
		Assert.Equal(State.ingame_options, GameManager.gameState);
		GameManager.gameState = State.mission;
		// With Options already open, a second Cancel in mission state still leaves a single
		// OptionsManager.
		Cancel();
		Assert.Single(Object.FindObjectsOfType(typeof(OptionsManager)));

		GameManager.gameState = State.ingame_options;
		// In ingame_options, Cancel closes Options and, within 0.1 s, resumes time, restores
		// mission state and hides the cursor.
		Cancel();
		EngineHost.RunSeconds(0.1f);
		Assert.Null(GameObject.Find("Options"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(State.mission, GameManager.gameState);
		Assert.False(Cursor.visible);
	}

	[Fact]
	public void CancelInAMissionRoutesToTheOpenDialogByState()
	{
		Scene("level3");
		Add<EscManager>("EscManager");
		OptionsManager options = Menu<OptionsManager>("Options");
		EngineHost.Frame();
		options.BackToMain();
		// Cancel follows GameManager.gameState. With the main menu confirmation open it closes
		// only that dialog and reselects SliderSFX.
		Cancel();
		Assert.Equal(State.ingame_options, GameManager.gameState);
		Assert.False(options.confirmationDialog.activeSelf);
		Assert.Equal("SliderSFX", Selected.name);
		Object.Destroy(options.gameObject);

		MissionFailedManager failed = Menu<MissionFailedManager>("MissionFailed");
		EngineHost.Frame();
		// On MissionFailed, Cancel toggles between restart and restart_confirmation, opening then
		// closing its dialog.
		Cancel();
		Assert.Equal(State.restart_confirmation, GameManager.gameState);
		Assert.True(failed.confirmationDialog.activeSelf);
		Cancel();
		Assert.Equal(State.restart, GameManager.gameState);
		Assert.False(failed.confirmationDialog.activeSelf);
		Object.Destroy(failed.gameObject);

		// Debriefing works from GameManager.progress, which it also advances, so it is set before
		// the prefab is created.
		GameManager.progress = 3;
		Debriefing debriefing = Menu<Debriefing>("Debriefing");
		EngineHost.Frame();
		// On Debriefing, Cancel opens the confirmation with CancelButton selected; a second Cancel
		// returns to debriefing with ProceedButton selected.
		Cancel();
		Assert.Equal(State.debriefing_confirmation, GameManager.gameState);
		Assert.True(debriefing.confirmationDialog.activeSelf);
		Assert.Equal("CancelButton", Selected.name);
		Cancel();
		Assert.Equal(State.debriefing, GameManager.gameState);
		Assert.False(debriefing.confirmationDialog.activeSelf);
		Assert.Equal("ProceedButton", Selected.name);
	}

	static LevelSelect LevelSelectScene(int progress, params int[] unlocked)
	{
		Scene("levelselect");
		GameManager.progress = progress;
		foreach (int i in unlocked)
			GameManager.levelUnlocked[i] = 1;
		Add<Text>("txtMissionName");
		// Twenty buttons named level1 to level20, which LevelSelect and Interactable find by name.
		for (int i = 1; i <= 20; i++)
			Add<Button>("level" + i);
		LevelSelect select = Add<LevelSelect>("LevelSelect");
		EngineHost.Frame();
		return select;
	}

	static bool Interactable(int level) { return GameObject.Find("level" + level).GetComponent<Button>().interactable; }

	static string MissionName { get { return GameObject.Find("txtMissionName").GetComponent<Text>().text; } }

	[Fact]
	public void LevelSelectOffersClearedLevelsAndTheNextOne()
	{
		// Progress 0 with levels 1 to 3 cleared is raised to 4. Levels 1 to 4 become interactable,
		// 5 does not, and level4 is selected with its mission name.
		LevelSelect select = LevelSelectScene(0, 1, 2, 3);
		Assert.Equal(4, GameManager.progress);
		Assert.Equal(new[] { true, true, true, true, false }, new[] { Interactable(1), Interactable(2), Interactable(3), Interactable(4), Interactable(5) });
		Assert.Equal("level4", Selected.name);
		Assert.Equal("Mission 4: Operation 4", MissionName);

		// Selecting the locked level5 leaves progress at 4, while the cleared level2 sets it to 2
		// and updates the name.
		select.OnSelectLevel(GameObject.Find("level5"));
		Assert.Equal(4, GameManager.progress);
		select.OnSelectLevel(GameObject.Find("level2"));
		Assert.Equal(2, GameManager.progress);
		Assert.Equal("Mission 2: Operation 2", MissionName);
		EventSystem.current.SetSelectedGameObject(null);
		EngineHost.Frame();
		// With nothing selected, the next frame selects level4 even though progress is now 2.
		Assert.Equal("level4", Selected.name);

		select.OnGo();
		Load();
		Assert.Equal("briefing", Active);
		select.OnBack();
		Load();
		Assert.Equal("mmenu", Active);
	}

	[Fact]
	public void LevelSelectWithEveryLevelUnlockedKeepsProgressWithinTheLimit()
	{
		int[] all = new int[20];
		for (int i = 0; i < 20; i++)
			all[i] = i + 1;
		// Progress 25 with all 20 cleared is lowered to 20, the last level.
		LevelSelectScene(25, all);
		Assert.Equal(20, GameManager.progress);
		Assert.True(Interactable(1) && Interactable(20));
		Assert.Equal("level20", Selected.name);
		Assert.Equal("Mission 20: Operation 20", MissionName);
	}

	[Fact]
	public void MissionFailedOffersRestartMainMenuAndAnExitQuestion()
	{
		Scene("level3");
		// Hidden first so the assert shows MissionFailed makes the cursor visible.
		Cursor.visible = false;
		MissionFailedManager failed = Menu<MissionFailedManager>("MissionFailed");
		EngineHost.Frame();
		Assert.Equal(State.restart, GameManager.gameState);
		Assert.Equal("RestartButton", Selected.name);
		Assert.True(Cursor.visible);
		failed.OnExitMission();
		Assert.Equal(State.restart_confirmation, GameManager.gameState);
		Assert.True(failed.confirmationDialog.activeSelf);
		Assert.Equal("CancelButton", Selected.name);
		failed.OnCancelExitMission();
		Assert.Equal(State.restart, GameManager.gameState);
		Assert.False(failed.confirmationDialog.activeSelf);
		Assert.Equal("RestartButton", Selected.name);
		failed.OnPlayConfirmSound();
		Assert.NotNull(GameObject.Find("MissionFailed_sfx_object"));

		// Restarting reloads level3 without the MissionFailed object; the held component is then
		// used for the main menu call.
		failed.OnRestartMission();
		Load();
		Assert.Equal("level3", Active);
		Assert.Null(GameObject.Find("MissionFailed"));
		failed.OnMainMenu();
		Load();
		Assert.Equal("mmenu", Active);
	}

	// A debriefing after level n, in a launch that keeps what was saved.
	static Debriefing Debrief(int level)
	{
		// Relaunching keeps the saves from earlier debriefings, so a level counts as first cleared
		// only once.
		Scene("level" + level, true);
		GameManager.progress = level;
		Debriefing debriefing = Menu<Debriefing>("Debriefing");
		EngineHost.Frame();
		return debriefing;
	}

	static string Next(Debriefing debriefing)
	{
		// Load runs before reading the scene, so the returned name is where the debriefing led.
		debriefing.OnNextMission();
		Load();
		return Active;
	}

	static string Text(GameObject go) { return go.GetComponent<Text>().text; }

	[Fact]
	public void DebriefingKeepsTheBestScoreSavesAndCountsUp()
	{
		Scene("level4");
		// levelScore[4] already holds 500, more than this run's 300 money, so the best 500 is
		// kept. gameScore sums 50 + 500 = 550, and progress moves from 4 to 5.
		GameManager.levelScore[1] = 50;
		GameManager.levelScore[4] = 500;
		GameManager.currentMoney = 300;
		GameManager.currentSoldierNumber = 3;
		GameManager.currentObjectsNumber = 2;
		GameManager.progress = 4;
		Debriefing debriefing = Menu<Debriefing>("Debriefing");
		EngineHost.Frame();
		Assert.Equal(500, GameManager.levelScore[4]);
		Assert.Equal(550, GameManager.gameScore);
		Assert.True(debriefing.firstTimeLevel);
		Assert.Equal((1, 500, 550), (PlayerPrefs.GetInt("level4"), PlayerPrefs.GetInt("level4score"), PlayerPrefs.GetInt("gamescore")));
		Assert.Equal(5, GameManager.progress);
		Assert.Equal(State.debriefing, GameManager.gameState);
		Assert.Equal("ProceedButton", Selected.name);
		Assert.NotNull(GameObject.Find("Debriefing_sfx_object"));

		// The results count up in steps. Soldiers and objects show by 0.3 s, money by 0.8 s and
		// the total by 1.3 s, with later fields empty until their turn.
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(("3", "2", ""), (Text(debriefing.txtSoldiers), Text(debriefing.txtObjects), Text(debriefing.txtMoney)));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(("300", ""), (Text(debriefing.txtMoney), Text(debriefing.txtTotal)));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Total: 550", Text(debriefing.txtTotal));

		Assert.Equal("briefing", Next(debriefing));
		debriefing.OnMainMenu();
		Load();
		Assert.Equal("mmenu", Active);
	}

	[Fact]
	public void DebriefingOpensTheEpisodeSceneOnlyOnTheFirstClearOfAnEpisodeEnd()
	{
		// Launched fresh once, then each Debrief relaunches, keeping the clears. Level 5 opens
		// episode1 the first time and briefing the second, 9 goes to briefing, and 10 opens
		// episode2.
		TestHost.FirstLaunch();
		Assert.Equal("episode1", Next(Debrief(5)));
		Assert.Equal("briefing", Next(Debrief(5)));
		Assert.Equal("briefing", Next(Debrief(9)));
		Assert.Equal("episode2", Next(Debrief(10)));
		// At level 20, progress stays 20 instead of moving past the last level, and the next step
		// is demoscreen.
		Debriefing last = Debrief(20);
		Assert.Equal(20, GameManager.progress);
		Assert.True(last.firstTimeLevel);
		Assert.Equal("demoscreen", Next(last));
	}

	[Fact]
	public void CreditsBackGoesFromDemoscreenToCreditsToMenu()
	{
		Scene("demoscreen");
		GameObject back = Add<Button>("btn_back").gameObject;
		EventSystem.current.firstSelectedGameObject = back;
		CreditsManager credits = Add<CreditsManager>("CreditsManager");
		EngineHost.Frame();
		Assert.Equal(back, Selected);
		// The same component is called again after the load: from demoscreen it goes to credits,
		// and from credits to mmenu.
		credits.OnBackToMain();
		Load();
		Assert.Equal("credits", Active);
		credits.OnBackToMain();
		Load();
		Assert.Equal("mmenu", Active);
	}

	static HUDManager Hud()
	{
		HUDManager hud = Add<HUDManager>("HUD");
		// Every public field of HUDManager gets a fresh object named after the field, so none is
		// null when the first frame decides what to hide.
		foreach (FieldInfo f in typeof(HUDManager).GetFields())
			f.SetValue(hud, Obj(f.Name));
		EngineHost.Frame();
		return hud;
	}

	[Fact]
	public void HudHidesPlayerTwoAndTheTouchControlsByEditionAndSlot()
	{
		// Default edition with only slot 0: the player-two parts and touch controls are hidden and
		// the map stays shown.
		TestHost.FirstLaunch("level1");
		HUDManager hud = Hud();
		Assert.True(hud.playerFace0.activeSelf && hud.playerAmmo0.activeSelf);
		Assert.False(hud.playerFace1.activeSelf || hud.playerEnergy1.activeSelf || hud.playerAmmo1.activeSelf);
		Assert.False(hud.mobileControls.activeSelf);
		Assert.True(hud.mapObject.activeSelf);

		TestHost.FirstLaunch("level1");
		// Mobile edition with slot 1 assigned: the player-two parts and touch controls show, and
		// the map and the other listed scene objects are hidden.
		GameManager.gameEdition = "Mobile";
		GameManager.fromSplash = true;
		GameManager.InitializePlayers();
		GameManager.playerCharacter[1].characterAssigned = true;
		hud = Hud();
		Assert.True(hud.playerFace1.activeSelf && hud.playerEnergy1.activeSelf && hud.playerAmmo1.activeSelf);
		Assert.True(hud.mobileControls.activeSelf);
		Assert.False(hud.mapObject.activeSelf || hud.rewiredObject.activeSelf || hud.njgmapObject.activeSelf || hud.waterObject.activeSelf || hud.wavesObject.activeSelf);

		TestHost.FirstLaunch("level1");
		// Players are initialized but slot 1 is left unassigned, so player two's face stays
		// hidden.
		GameManager.fromSplash = true;
		GameManager.InitializePlayers();
		Assert.False(Hud().playerFace1.activeSelf);
	}

	[Fact]
	public void SoundEffectsPlayTheirClipAtOnceOrAfterARandomDelayAndGo()
	{
		Scene("level1");
		SFXObject original = GameObject.Find("sfx_object").GetComponent<SFXObject>();
		// Clips of 4410 samples at 44100 Hz last 0.1 s. Instantiate copies these fields into each
		// clone.
		original.click = AudioClip.Create("click", 4410, 1, 44100, false);
		original.grenadeExplosion = AudioClip.Create("grenade", 4410, 1, 44100, false);
		AudioSource click = Object.Instantiate(original).GetComponent<AudioSource>();
		AudioSource boom = Object.Instantiate(original).GetComponent<AudioSource>();
		click.GetComponent<SFXObject>().OnPlaySound("click", 0.3f);
		boom.GetComponent<SFXObject>().OnPlaySound("grenade", 0.5f);
		// The click plays on the first frame at pitch 1. The grenade waits a random delay of 0.05
		// to 0.2 s and plays at a pitch of 0.8 to 1.
		EngineHost.Frame();
		Assert.Equal(new[] { original.click }, click.played);
		Assert.Equal(1f, click.pitch);
		Assert.Empty(boom.played);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(new[] { original.grenadeExplosion }, boom.played);
		Assert.InRange(boom.pitch, 0.8f, 1f);
		Assert.InRange(boom.GetComponent<SFXObject>().rndDelay, 0.05f, 0.2f);
		EngineHost.RunSeconds(0.2f);
		// Each clone destroys itself after playing: the click is gone by 0.4 s, the grenade by
		// 0.75 s, and the template stays.
		Assert.True(click == null);
		Assert.False(boom == null);
		EngineHost.RunSeconds(0.35f);
		Assert.True(boom == null);
		Assert.False(original == null);
	}

	[Fact]
	public void TypedTextAppearsLetterByLetterAndIgnoresACallWhileTyping()
	{
		Scene("level1");
		Text text = Add<Text>("txtTyped");
		TextTyper typer = text.gameObject.AddComponent<TextTyper>();
		typer.typeText = "HELLO";
		typer.typeTime = 1f;
		text.text = "old";
		EngineHost.Frame();
		// OnTypeText clears the old text at once. Typing five letters over 1 s shows two letters
		// at 0.45 s.
		typer.OnTypeText();
		Assert.Equal("", text.text);
		EngineHost.RunSeconds(0.45f);
		Assert.Equal("HE", text.text);
		// A call while typing is ignored, so the text keeps "HE" and finishes as "HELLO" by 1.05
		// s.
		typer.OnTypeText();
		Assert.Equal("HE", text.text);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal("HELLO", text.text);
	}
}
