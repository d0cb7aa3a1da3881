/*
 * Drives a character picker for one player. Four entries index parallel arrays of sprites,
 * localized name keys and stats, and each change of selection copies the chosen entry into
 * GameManager.playerCharacter[playerId] and rebuilds the stats text. Input comes either from
 * Rewired in Update (horizontal axis to cycle, Fire or Confirm to start) or from mobile buttons
 * that call the public Mobile methods. Initialize binds the Rewired player once, on the first
 * frame Rewired is ready. Starting runs LoadMission, which sets Briefing.counterStarted so only
 * one countdown begins, counts down once per second and then loads the level scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Rewired;
using System;

public class PlayerSelect : MonoBehaviour
{
	/// <summary>
	/// Numbers copied unchanged into GameManager.playerCharacter and printed in the stats text. No
	/// range is checked here.
	/// </summary>
	[Serializable]
	public class PlayerStats
	{
		public int speedParameter;
		public int bulletResistance;
		public int grenadeResistance;
		public int natureStealth;
		public int urbanStealth;
	}

	public Image placeholder;
	public Text textPlaceholder;
	/// <summary>
	/// Parallel to playerDisplayName and playerStats, all indexed by imageIndex. Each array needs
	/// at least four entries because the index wraps within 0..3. The renderer's GameObject name
	/// becomes the stored characterName.
	/// </summary>
	public SpriteRenderer[] playerImage;
	public string[] playerDisplayName;
	public PlayerStats[] playerStats;
	public GameObject playerStatsText;
	public GameObject selectText;

	/// <summary>
	/// Current selection, kept in the range 0..3 by the wrap checks.
	/// </summary>
	private int imageIndex;

	/// <summary>
	/// Selects both the Rewired player and the GameManager.playerCharacter slot. The confirm checks
	/// handle only ids 0 and 1.
	/// </summary>
	public int playerId = 0;
	private Player player;
	/// <summary>
	/// Set by Initialize so the Rewired binding runs only once.
	/// </summary>
	[System.NonSerialized]
	bool initialized;
	/// <summary>
	/// Replaced in Start by the scene object named BriefingManager when one exists. It must end up
	/// assigned, because navigation sounds and the counterStarted flag go through its Briefing.
	/// </summary>
	public GameObject briefingManager;

    /// <summary>
    /// These buttons stay as placed in the scene unless the edition is "Mobile", in which case
    /// Start activates all three.
    /// </summary>
    [Header("MobileObjects")]
    public GameObject mobileSelectLeft;
    public GameObject mobileSelectRight;
    public GameObject mobileStartGame;

	// Use this for initialization
	void Start ()
	{	
		// The localization asset is loaded from Resources on each call. GetString maps a language
		// and a key to the displayed text.
		Localization _localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();

		if (GameObject.Find("BriefingManager") != null) {
			briefingManager = GameObject.Find("BriefingManager");
		}

		imageIndex = 0;
		// Start shows entry 0 and writes its stats, so a player who confirms without browsing gets
		// the first character.
		placeholder.sprite = playerImage[imageIndex].sprite;
		textPlaceholder.text = _localization.GetString(GameManager.gameLanguage, playerDisplayName[imageIndex]);

		GameManager.playerCharacter[playerId].characterName = playerImage[imageIndex].name;
		GameManager.playerCharacter[playerId].speedParameter = playerStats[imageIndex].speedParameter;
		GameManager.playerCharacter[playerId].bulletResistance = playerStats[imageIndex].bulletResistance;
		GameManager.playerCharacter[playerId].grenadeResistance = playerStats[imageIndex].grenadeResistance;
		GameManager.playerCharacter[playerId].natureStealth = playerStats[imageIndex].natureStealth;
		GameManager.playerCharacter[playerId].urbanStealth = playerStats[imageIndex].urbanStealth;

		// Builds one line per stat, a localized label followed by the number, joined with CRLF.
		// For example, speedParameter 3 gives the speed label followed by "3".
		playerStatsText.GetComponent<Text>().text = 
			_localization.GetString(GameManager.gameLanguage, "txt_speed") + playerStats[imageIndex].speedParameter + "\r\n"
			+ _localization.GetString(GameManager.gameLanguage, "txt_bulletresistance")  + playerStats[imageIndex].bulletResistance + "\r\n"
			+ _localization.GetString(GameManager.gameLanguage, "txt_grenaderesistance")  + playerStats[imageIndex].grenadeResistance + "\r\n"
			+ _localization.GetString(GameManager.gameLanguage, "txt_naturestealth") + playerStats[imageIndex].natureStealth + "\r\n"
			+ _localization.GetString(GameManager.gameLanguage, "txt_urbanstealth") + playerStats[imageIndex].urbanStealth;


		// Resizes the Image to the new sprite's own pixel size, since the sprites can differ in
		// size.
		placeholder.SetNativeSize();

		if (GameManager.gameEdition == "Mobile") 
		{
			mobileSelectLeft.SetActive(true);
			mobileSelectRight.SetActive(true);
			mobileStartGame.SetActive(true);
		}
	}

	void Update ()
	{
		// Exit if Rewired isn't ready. This would only happen during a script recompile in the editor.
		if(!ReInput.isReady) return;
		
		// Get the Player for this GameObject. Do this only once.
		if(!initialized) Initialize();


		// GetButtonDown fires only on the frame the positive side of the axis is pressed, so
		// holding it moves the selection one step, not one step per frame.
		if (player.GetButtonDown("Move Horizontal")) 
		{
			Localization _localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();

			imageIndex++;
			// Wraps forward, for example 3 becomes 4 and then 0.
			if (imageIndex > 3) 
			{
				imageIndex = 0;
			}	

			placeholder.sprite = playerImage[imageIndex].sprite;
			placeholder.SetNativeSize();

			textPlaceholder.text = _localization.GetString(GameManager.gameLanguage, playerDisplayName[imageIndex]);

			GameManager.playerCharacter[playerId].characterName = playerImage[imageIndex].name;
			GameManager.playerCharacter[playerId].speedParameter = playerStats[imageIndex].speedParameter;
			GameManager.playerCharacter[playerId].bulletResistance = playerStats[imageIndex].bulletResistance;
			GameManager.playerCharacter[playerId].grenadeResistance = playerStats[imageIndex].grenadeResistance;
			GameManager.playerCharacter[playerId].natureStealth = playerStats[imageIndex].natureStealth;
			GameManager.playerCharacter[playerId].urbanStealth = playerStats[imageIndex].urbanStealth;

			playerStatsText.GetComponent<Text>().text = 
				_localization.GetString(GameManager.gameLanguage, "txt_speed") + playerStats[imageIndex].speedParameter + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_bulletresistance")  + playerStats[imageIndex].bulletResistance + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_grenaderesistance")  + playerStats[imageIndex].grenadeResistance + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_naturestealth") + playerStats[imageIndex].natureStealth + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_urbanstealth") + playerStats[imageIndex].urbanStealth;

			// Requires briefingManager to be assigned, either from the Inspector or by the lookup
			// in Start.
			briefingManager.GetComponent<Briefing>().OnPlayNavigateSound();
		}

		// Reads the negative side of the same axis, so left and right share one action.
		if (player.GetNegativeButtonDown("Move Horizontal")) 
		{
			Localization _localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();

			imageIndex--;
			// Wraps backward, for example 0 becomes -1 and then 3.
			if (imageIndex < 0) 
			{
				imageIndex = 3;
			}	

			placeholder.sprite = playerImage[imageIndex].sprite;
			placeholder.SetNativeSize();

			textPlaceholder.text = _localization.GetString(GameManager.gameLanguage, playerDisplayName[imageIndex]);

			GameManager.playerCharacter[playerId].characterName = playerImage[imageIndex].name;
			GameManager.playerCharacter[playerId].speedParameter = playerStats[imageIndex].speedParameter;
			GameManager.playerCharacter[playerId].bulletResistance = playerStats[imageIndex].bulletResistance;
			GameManager.playerCharacter[playerId].grenadeResistance = playerStats[imageIndex].grenadeResistance;
			GameManager.playerCharacter[playerId].natureStealth = playerStats[imageIndex].natureStealth;
			GameManager.playerCharacter[playerId].urbanStealth = playerStats[imageIndex].urbanStealth;

			playerStatsText.GetComponent<Text>().text = 
				_localization.GetString(GameManager.gameLanguage, "txt_speed") + playerStats[imageIndex].speedParameter + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_bulletresistance")  + playerStats[imageIndex].bulletResistance + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_grenaderesistance")  + playerStats[imageIndex].grenadeResistance + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_naturestealth") + playerStats[imageIndex].natureStealth + "\r\n"
				+ _localization.GetString(GameManager.gameLanguage, "txt_urbanstealth") + playerStats[imageIndex].urbanStealth;
			
			briefingManager.GetComponent<Briefing>().OnPlayNavigateSound();
		}

		if (player.GetButtonDown("Fire") || player.GetButtonDown("Confirm"))
		{

			// Compares the last active controller's type name with the type stored for player 0.
			// Input from any other device type does not start the countdown through this selector.
			// A ConfirmPlayer1 object must be present in the scene, and counterStarted must still
			// be false.
			if (playerId == 0 && ReInput.controllers.GetLastActiveController().type.ToString() == GameManager.playerCharacter[0].characterControllerType) 
			{

				if (GameObject.Find("ConfirmPlayer1") != null && briefingManager.GetComponent<Briefing>().counterStarted == false) 
				{
					StartCoroutine (LoadMission ());
				}
			}

			// Same test for player 1, gated by a ConfirmPlayer2 object.
			if (playerId == 1 && ReInput.controllers.GetLastActiveController().type.ToString() == GameManager.playerCharacter[1].characterControllerType) 
			{

				if (GameObject.Find("ConfirmPlayer2") != null && briefingManager.GetComponent<Briefing>().counterStarted == false) 
				{
					StartCoroutine (LoadMission ());
				}
			}
		}
	}

	/// <summary>
	/// Sets counterStarted before the first yield, so presses from either selector after this call
	/// see it and start no second countdown. The counter shows 5, 4, 3, 2, 1 and 0, one second
	/// apart, which takes about six seconds before the scene loads. A scene object named Counter
	/// with a Text is required.
	/// </summary>
	public IEnumerator LoadMission()
	{
		briefingManager.GetComponent<Briefing>().counterStarted = true;

		int counter = 5;

		while (counter >= 0) 
		{
			GameObject.Find("Counter").GetComponent<Text>().text = counter.ToString();

			briefingManager.GetComponent<Briefing>().OnPlayTickSound();

			// At 1, starts a 0.95 s fade of black_fade to full opacity, if that object exists, so
			// the screen is dark as the count ends.
			if (counter == 1) 
			{
				if (GameObject.Find("black_fade") != null)
					GameObject.Find ("black_fade").GetComponent<Image>().DOFade (1, 0.95f);
			}

			yield return new WaitForSeconds(1);

			counter--;
		}

		// The scene name is "level" followed by GameManager.progress, for example progress 3 loads
		// "level3".
		SceneManager.LoadScene("level" + GameManager.progress);

	}

	/// <summary>
	/// Initializes this selector
	/// </summary>
	void Initialize() {
		// Binds the Rewired player with this id and then swaps in the device recorded for it. A
		// type other than "Keyboard" or "Joystick" leaves Rewired's existing assignment unchanged.
		player = ReInput.players.GetPlayer(playerId);
		initialized = true;

		if (GameManager.playerCharacter[playerId].characterControllerType == "Keyboard") 
		{
			// Removes the keyboard and clears its maps, then adds the system keyboard back. The
			// true argument asks Rewired to take it away from other players.
			player.controllers.RemoveController(ControllerType.Keyboard, playerId);
			player.controllers.maps.ClearMaps(ControllerType.Keyboard, true);
			player.controllers.AddController(ReInput.controllers.Keyboard, true);
		}

		if (GameManager.playerCharacter[playerId].characterControllerType == "Joystick") 
		{
			// Does the same for joysticks, picking the joystick by the id stored in
			// characterControllerID.
			player.controllers.RemoveController(ControllerType.Joystick, playerId);
			player.controllers.maps.ClearMaps(ControllerType.Joystick, true);
			player.controllers.AddController(ReInput.controllers.GetJoystick(GameManager.playerCharacter[playerId].characterControllerID), true);
		}
	}

    #region MobileStuff

    /// <summary>
    /// Touch counterpart of the negative-axis branch in Update, with the same wrap from 0 to 3.
    /// </summary>
    public void MobileSelectLeft()
    {
        Localization _localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();

        imageIndex--;
        if (imageIndex < 0)
        {
            imageIndex = 3;
        }

        placeholder.sprite = playerImage[imageIndex].sprite;
        placeholder.SetNativeSize();

        textPlaceholder.text = _localization.GetString(GameManager.gameLanguage, playerDisplayName[imageIndex]);

        GameManager.playerCharacter[playerId].characterName = playerImage[imageIndex].name;
        GameManager.playerCharacter[playerId].speedParameter = playerStats[imageIndex].speedParameter;
        GameManager.playerCharacter[playerId].bulletResistance = playerStats[imageIndex].bulletResistance;
        GameManager.playerCharacter[playerId].grenadeResistance = playerStats[imageIndex].grenadeResistance;
        GameManager.playerCharacter[playerId].natureStealth = playerStats[imageIndex].natureStealth;
        GameManager.playerCharacter[playerId].urbanStealth = playerStats[imageIndex].urbanStealth;

        playerStatsText.GetComponent<Text>().text =
            _localization.GetString(GameManager.gameLanguage, "txt_speed") + playerStats[imageIndex].speedParameter + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_bulletresistance") + playerStats[imageIndex].bulletResistance + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_grenaderesistance") + playerStats[imageIndex].grenadeResistance + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_naturestealth") + playerStats[imageIndex].natureStealth + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_urbanstealth") + playerStats[imageIndex].urbanStealth;

        briefingManager.GetComponent<Briefing>().OnPlayNavigateSound();

    }

    /// <summary>
    /// Touch counterpart of the positive-axis branch, with the same wrap from 3 to 0.
    /// </summary>
    public void MobileSelectRight()
    {
        Localization _localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();

        imageIndex++;
        if (imageIndex > 3)
        {
            imageIndex = 0;
        }

        placeholder.sprite = playerImage[imageIndex].sprite;
        placeholder.SetNativeSize();

        textPlaceholder.text = _localization.GetString(GameManager.gameLanguage, playerDisplayName[imageIndex]);

        GameManager.playerCharacter[playerId].characterName = playerImage[imageIndex].name;
        GameManager.playerCharacter[playerId].speedParameter = playerStats[imageIndex].speedParameter;
        GameManager.playerCharacter[playerId].bulletResistance = playerStats[imageIndex].bulletResistance;
        GameManager.playerCharacter[playerId].grenadeResistance = playerStats[imageIndex].grenadeResistance;
        GameManager.playerCharacter[playerId].natureStealth = playerStats[imageIndex].natureStealth;
        GameManager.playerCharacter[playerId].urbanStealth = playerStats[imageIndex].urbanStealth;

        playerStatsText.GetComponent<Text>().text =
            _localization.GetString(GameManager.gameLanguage, "txt_speed") + playerStats[imageIndex].speedParameter + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_bulletresistance") + playerStats[imageIndex].bulletResistance + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_grenaderesistance") + playerStats[imageIndex].grenadeResistance + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_naturestealth") + playerStats[imageIndex].natureStealth + "\r\n"
            + _localization.GetString(GameManager.gameLanguage, "txt_urbanstealth") + playerStats[imageIndex].urbanStealth;

        briefingManager.GetComponent<Briefing>().OnPlayNavigateSound();
    }

    /// <summary>
    /// Applies the same device and ConfirmPlayer checks as Update first.
    /// </summary>
    public void MobileStartGame()
    {

        if (playerId == 0 && ReInput.controllers.GetLastActiveController().type.ToString() == GameManager.playerCharacter[0].characterControllerType)
        {

            if (GameObject.Find("ConfirmPlayer1") != null && briefingManager.GetComponent<Briefing>().counterStarted == false)
            {
                StartCoroutine(LoadMission());
            }
        }

        if (playerId == 1 && ReInput.controllers.GetLastActiveController().type.ToString() == GameManager.playerCharacter[1].characterControllerType)
        {

            if (GameObject.Find("ConfirmPlayer2") != null && briefingManager.GetComponent<Briefing>().counterStarted == false)
            {
                StartCoroutine(LoadMission());
            }
        }

        // On the Mobile edition, starts the countdown without the device checks. If a branch above
        // already started LoadMission, StartCoroutine ran it up to its first yield immediately.
        // counterStarted is then already true here, and no second countdown starts.
        if (GameManager.gameEdition == "Mobile")
        {

            if (!briefingManager.GetComponent<Briefing>().counterStarted)
            {
                StartCoroutine(LoadMission());
            }
        }
    }

    #endregion
}
