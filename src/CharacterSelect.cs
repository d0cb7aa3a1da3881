/*
 * Assigns up to two players to input devices on the selection screen and records each choice in
 * GameManager.playerCharacter. Start finds the briefing manager and clears both slots. After a 0.2
 * s delay, the "Steam" and "Itchio" editions turn on polling in Update, while the "Mobile" edition
 * claims slot 0 at once. In Update, the first button press from a keyboard or joystick claims slot
 * 0, and a later press from another device claims slot 1. Each claim stores the controller id and
 * type, shows the player panel, hides the waiting label and plays the confirm sound.
 */
using System.Collections;
using Rewired;
using UnityEngine;

public class CharacterSelect : MonoBehaviour
{
	public GameObject panelPlayer1;

	public GameObject panelPlayer2;

	/// <summary>
	/// Set only by InitializeSelect on the desktop editions; while it is false, Update ignores all
	/// input, so presses during the first 0.2 s, or on mobile, never claim a slot.
	/// </summary>
	public bool characterSelectInitialized;

	public GameObject briefingManager;

	public GameObject pl1ConfirmJoystick;

	public GameObject pl2ConfirmJoystick;

	public GameObject pl1ConfirmKeyboard;

	public GameObject pl2ConfirmKeyboard;

	private void Start()
	{
		// If no BriefingManager is found, the inspector value is kept; every claim branch calls
		// GetComponent on briefingManager.
		if (GameObject.Find("BriefingManager") != null)
		{
			briefingManager = GameObject.Find("BriefingManager");
		}
		InitializeCharacterSelect();
	}

	private void Update()
	{
		if (!characterSelectInitialized)
		{
			return;
		}
		if (ReInput.controllers.GetAnyButtonDown())
		{
			// The last active controller is the device that produced this press; a null result
			// skips the frame.
			Controller lastActiveController = ReInput.controllers.GetLastActiveController();
			if (lastActiveController == null)
			{
				return;
			}
			switch (lastActiveController.type)
			{
			// The keyboard takes slot 1 only when slot 0 is not already a keyboard, so one
			// keyboard cannot claim both players.
			case ControllerType.Keyboard:
				if (!GameManager.playerCharacter[0].characterAssigned)
				{
					GameManager.playerCharacter[0].characterAssigned = true;
					GameManager.playerCharacter[0].characterControllerID = lastActiveController.id;
					GameManager.playerCharacter[0].characterControllerType = "Keyboard";
					panelPlayer1.SetActive(true);
					// GameObject.Find only returns active objects, so the waiting label can be
					// found only once; the characterAssigned flag keeps this branch from running
					// again.
					GameObject.Find("waitingPlayer1").SetActive(false);
					briefingManager.GetComponent<Briefing>().OnPlayConfirmSound();
					pl1ConfirmKeyboard.SetActive(true);
				}
				else if (!GameManager.playerCharacter[1].characterAssigned && GameManager.playerCharacter[0].characterControllerType != "Keyboard")
				{
					GameManager.playerCharacter[1].characterAssigned = true;
					GameManager.playerCharacter[1].characterControllerID = lastActiveController.id;
					GameManager.playerCharacter[1].characterControllerType = "Keyboard";
					panelPlayer2.SetActive(true);
					GameObject.Find("waitingPlayer2").SetActive(false);
					briefingManager.GetComponent<Briefing>().OnPlayConfirmSound();
					pl2ConfirmKeyboard.SetActive(true);
				}
				break;
			// A joystick takes slot 1 when its id differs from slot 0's id or when slot 0 is a
			// keyboard. Ids are compared without their type, so with a keyboard on slot 0 and id
			// 0, joystick id 0 still gets slot 1 through the type check.
			case ControllerType.Joystick:
				if (!GameManager.playerCharacter[0].characterAssigned)
				{
					GameManager.playerCharacter[0].characterAssigned = true;
					GameManager.playerCharacter[0].characterControllerID = lastActiveController.id;
					GameManager.playerCharacter[0].characterControllerType = "Joystick";
					panelPlayer1.SetActive(true);
					GameObject.Find("waitingPlayer1").SetActive(false);
					briefingManager.GetComponent<Briefing>().OnPlayConfirmSound();
					pl1ConfirmJoystick.SetActive(true);
				}
				else if (!GameManager.playerCharacter[1].characterAssigned && (GameManager.playerCharacter[0].characterControllerID != lastActiveController.id || GameManager.playerCharacter[0].characterControllerType == "Keyboard"))
				{
					GameManager.playerCharacter[1].characterAssigned = true;
					GameManager.playerCharacter[1].characterControllerID = lastActiveController.id;
					GameManager.playerCharacter[1].characterControllerType = "Joystick";
					panelPlayer2.SetActive(true);
					GameObject.Find("waitingPlayer2").SetActive(false);
					briefingManager.GetComponent<Briefing>().OnPlayConfirmSound();
					pl2ConfirmJoystick.SetActive(true);
				}
				break;
			}
		}
	}

	public void InitializeCharacterSelect()
	{
		// Clearing both flags lets a repeated call restart selection from scratch;
		// ChopperGunControl also reads these flags to decide whether its player exists.
		GameManager.playerCharacter[0].characterAssigned = false;
		GameManager.playerCharacter[1].characterAssigned = false;
		StartCoroutine(InitializeSelect());
	}

	private IEnumerator InitializeSelect()
	{
		yield return new WaitForSeconds(0.2f);
		if ((GameManager.gameEdition == "Steam") || (GameManager.gameEdition == "Itchio"))
		{
			characterSelectInitialized = true;
		}
		if (GameManager.gameEdition == "Mobile")
		{
			CharacterInitializeMobile();
		}
	}

	public void CharacterInitializeMobile()
	{
		ReInput.controllers.GetCustomController(0);
		// The localization prefab is loaded from Resources on each call.
		Localization localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();
		// On mobile, slot 0 gets type "Custom" and no controller id is stored.
		if (!GameManager.playerCharacter[0].characterAssigned)
		{
			GameManager.playerCharacter[0].characterAssigned = true;
			GameManager.playerCharacter[0].characterControllerType = "Custom";
			panelPlayer1.SetActive(true);
			GameObject.Find("waitingPlayer1").SetActive(false);
			briefingManager.GetComponent<Briefing>().OnPlayConfirmSound();
			// Replaces the confirm label with the "txt_confirmjoystick" string in
			// GameManager.gameLanguage.
			GameObject.Find("ConfirmPlayer1").GetComponent<UnityEngine.UI.Text>().text = localization.GetString(GameManager.gameLanguage, "txt_confirmjoystick");
		}
	}
}
