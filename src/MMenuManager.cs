/*
 * Runs the main menu. On start it shows the localized total score, sets the holiday edition from
 * today's date, and shows or hides the language button depending on the game edition.
 * GameManager.gameState records which overlay is open, and Update's Cancel handling uses it to
 * close that overlay or, from the plain menu, to open the exit dialog. The open and close methods
 * each set that state and move the UI selection to a button on the panel now shown. Language
 * changes are saved to PlayerPrefs and broadcast so localized texts refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;


public class MMenuManager : MonoBehaviour
{

	public GameObject confirmationExitGame;
	public GameObject totalScore;


	public GameObject halloweenDecoration;

	//language selection
	public GameObject canvasUILangugage;
	public GameObject buttonChangeLangugage;
	public GameObject buttonCanvasChangeLanguage;

	// Use this for initialization
	void Start () 
	{
		//localization
		GameObject localizationCanvas = (GameObject)Resources.Load ("localization/LocalizationContainer");
		Localization localization = localizationCanvas.GetComponent<Localization>();

		GameManager.gameState = GameManager.GameState.menu;

		//check achievements
		GameManager.CheckAchievements();

		//calculate score
		totalScore.GetComponent<Text>().text = localization.GetString(GameManager.gameLanguage,"txt_score") + GameManager.gameScore.ToString();


		//check date
		string _day = DateTime.Today.Day.ToString();
		string _month = DateTime.Today.Month.ToString();

		//HALLOWEEN CHECK 
		if(_day == "29" && _month == "10" || _day == "30" && _month == "10" || _day == "31" && _month == "10" || _day == "1" && _month == "11")
		{
			GameManager.holidayEdition = "Halloween";
		}
		else
		{
			GameManager.holidayEdition = "None";
		}

		//if halloween add skins
		if(GameManager.holidayEdition == "Halloween")
		{
			halloweenDecoration.SetActive(true);
		}
		else
		{
			halloweenDecoration.SetActive(false);
		}

		//if steam against the rules
		if(GameManager.gameEdition == "Steam")
		{
			buttonCanvasChangeLanguage.SetActive(false);
		}
		else
		{
			buttonCanvasChangeLanguage.SetActive(true);
			OnButtonChangeFlag ();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetButtonDown("Cancel"))
		{
			// Each state stands for an open overlay, so Cancel closes that overlay. In the plain
			// menu it opens the exit dialog instead, and any state not listed ignores Cancel.
			switch(GameManager.gameState)
			{
				case GameManager.GameState.confirmation:
					OnExitConfirmationNo();
				break;

				case GameManager.GameState.menu:
					OnExitConfirmation();
				break;
				
				case GameManager.GameState.options:
					// Finds the instance that OnOptions renamed to "Options".
					GameObject.Find("Options").GetComponent<OptionsManager>().CloseOptions();
				break;

				case GameManager.GameState.reset:
					if(GameObject.Find("Options") != null)
					{
						GameObject.Find("Options").GetComponent<OptionsManager>().OnResetDialogCancel();
					}
				break;

				case GameManager.GameState.language:
					// GameObject.Find only returns active objects, so this is true only while the
					// language canvas is shown.
					if(GameObject.Find("CanvasUILanguage") != null)
					{
						OnChangeLanguageHide();
					}
				break;
			}

		}
		

		if(EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
		}
	}


	#region MENU METHODS
	public void OnStartGame()
	{
		GameManager.gameMode = GameManager.GameMode.single;
		SceneManager.LoadScene("levelselect");
	}

	public void OnExitGame()
	{
		OnExitConfirmation ();
	}

	public void OnGoToURL(string urlAdress)
	{
		Application.OpenURL(urlAdress);
	}

	public void OnOptions()
	{
		GameObject optionsPrefab = (GameObject)Resources.Load ("menus/Options");
		UnityEngine.Object options = Instantiate (optionsPrefab, transform.position, transform.rotation);
		// Renamed so Update can find it by name, since Instantiate would otherwise append
		// "(Clone)".
		options.name = "Options";
		GameManager.gameState = GameManager.GameState.options;
	}

	public void OnResetSelected()
	{
		StartCoroutine (ResetSelected());
	}

	public IEnumerator ResetSelected()
	{
		// The options button is selected 0.2 seconds after the call, and the coroutine runs on
		// this component.
		yield return new WaitForSeconds(0.2f); 
		EventSystem.current.firstSelectedGameObject = GameObject.Find("btn_Options"); 
		EventSystem.current.SetSelectedGameObject(GameObject.Find("btn_Options"));
	}

	public void OnExitConfirmation()
	{
		GameManager.gameState = GameManager.GameState.confirmation;
		// The dialog is activated before the Find calls because GameObject.Find skips inactive
		// objects.
		confirmationExitGame.SetActive(true);
		EventSystem.current.firstSelectedGameObject = GameObject.Find("CancelButton"); 
		EventSystem.current.SetSelectedGameObject(GameObject.Find("CancelButton"));
	}

	public void OnExitConfirmationYes()
	{
		Application.Quit();
	}

	public void OnExitConfirmationNo()
	{
		EventSystem.current.firstSelectedGameObject = GameObject.Find("btn_Exit"); 
		EventSystem.current.SetSelectedGameObject(GameObject.Find("btn_Exit"));
		confirmationExitGame.SetActive(false);
		// Restoring the menu state lets the next Cancel press open the dialog again.
		GameManager.gameState = GameManager.GameState.menu;
	}

	public void OnOpenCredits()
	{
		SceneManager.LoadScene("credits");
	}

	public void OnStartNetwork()
	{
		GameManager.gameMode = GameManager.GameMode.multi;
		SceneManager.LoadScene("multiplayer");
	}

	#endregion

	#region SPECIAL OFFERS

	public void OnOpenSurvey()
	{
		// Editions other than the two checked here open nothing.
		if(GameManager.gameEdition == "Mobile")
		{
			Application.OpenURL ("http://www.gamestudio.example/games");
		}
		
		if(GameManager.gameEdition == "Steam")
		{
			Application.OpenURL ("http://store.steampowered.com/search/?term=gamestudio");
		}

	}

	#endregion

	//NAVIGATE SOUND
	public void OnPlayNavigateSound()
	{
		GameObject _sfxObject =Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		_sfxObject.name = this.gameObject.name + "_sfx_object";
		_sfxObject.GetComponent<AudioSource>().pitch = 1;
		_sfxObject.GetComponent<SFXObject>().OnPlaySound("mmenu_navigate",1f);
	}

	public void OnPlayConfirmSound()
	{
		GameObject _sfxObject =Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		_sfxObject.name = this.gameObject.name + "_sfx_object";
		_sfxObject.GetComponent<AudioSource>().pitch = 1;
		_sfxObject.GetComponent<SFXObject>().OnPlaySound("click",2f);
	}

	//LANGUAGE CHANGE
	public void OnChangeLanguage(string _lang)
	{
		// Only these three codes change the language. Any other value keeps the current language,
		// which is still saved and broadcast.
		switch (_lang) 
		{
			case "en":
				GameManager.gameLanguage = "en";
			break;

			case "cn":
				GameManager.gameLanguage = "cn";
			break;
			
			case "rs":
				GameManager.gameLanguage = "rs";
			break;
		}

		Debug.Log ("Vrednost language"+GameManager.gameLanguage);
		
		PlayerPrefs.SetString("game_language", GameManager.gameLanguage);

		// Each enabled LocalizationObject listens for this message and re-reads its text.
		Messenger.Broadcast ("language changed");

		OnButtonChangeFlag ();
	}

	public void OnButtonChangeFlag()
	{
		// The sprite path follows the language code, so "cn" loads flags_localization/flag_cn.
		buttonChangeLangugage.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite> ("flags_localization/flag_"+GameManager.gameLanguage);
	}

	public void OnChangeLanguageShow()
	{
		GameManager.gameState = GameManager.GameState.language;
		canvasUILangugage.SetActive (true);
		EventSystem.current.firstSelectedGameObject = GameObject.Find("closeLanguageButton"); 
		EventSystem.current.SetSelectedGameObject(GameObject.Find("closeLanguageButton"));
	}

	public void OnChangeLanguageHide()
	{
		GameManager.gameState = GameManager.GameState.menu;
		canvasUILangugage.SetActive (false);
		EventSystem.current.firstSelectedGameObject = GameObject.Find("btn_language_change"); 
		EventSystem.current.SetSelectedGameObject(GameObject.Find("btn_language_change"));
	}
}
