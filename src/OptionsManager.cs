/*
 * Runs the options menu, both in the "mmenu" scene and during play. On Start it shows the buttons
 * and sets the game state that suit the current scene. It then copies the volume, fullscreen and
 * gore settings from GameManager's static values into the controls, and focuses the SFX slider.
 * The UI callbacks write the changes straight back to GameManager. Each dialog (return-to-menu
 * confirmation, controls, progress reset) sets its own game state and focuses a named button when
 * opened; cancelling restores options or ingame_options by scene and moves focus back. Closing the
 * menu saves through OnSaveGame(0) and destroys this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OptionsManager : MonoBehaviour {

	/// <summary>
	/// Filled from GameManager.sfxVolume and musicVolume in InitializeOptions, and written back to
	/// them by ChangeSFX and ChangeMusic.
	/// </summary>
	public Slider sfxSlider;
	public Slider musicSlider;
	public Toggle fullscreen;
	public Toggle goreoff;

	/// <summary>
	/// InitializeOptions shows the main-menu and retry buttons only outside "mmenu", and the
	/// reset-progress button only inside it.
	/// </summary>
	public GameObject mainMenuButton;
	public GameObject retryButton;
	public GameObject resetProgressButton;

	public GameObject confirmationDialog;
	public GameObject resetConfirmationDialog;
	public GameObject controlsDialog;

	// Use this for initialization
	void Start () {
		InitializeOptions ();
		StartCoroutine (UpdateCycle ());
    }
	
	/// <summary>
	/// Each run ends by starting a fresh copy of itself after 0.2 seconds, so the check repeats
	/// until this object is destroyed. Outside "mmenu", whenever nothing is selected, it selects
	/// firstSelectedGameObject. The dialog methods keep retargeting that object to the current
	/// focus button.
	/// </summary>
	public IEnumerator UpdateCycle(){
		//EVENT-SYSTEM-PROBLEME. BIS DAS BEHOBEN IST. MUSS DIESES SCRIPT LEIDER NACHLADEN
		if (SceneManager.GetActiveScene().name != "mmenu") {
			if (EventSystem.current.currentSelectedGameObject == null) {
				EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
			}
		}
		yield return new WaitForSeconds (0.2f);
		StartCoroutine(UpdateCycle());
	}

	/// <summary>
	/// Called from Start before UpdateCycle begins, so firstSelectedGameObject already points at
	/// the slider when the first check runs.
	/// </summary>
	public void InitializeOptions(){
		//Bedingung, ob InGameMenu-Einstellungen aufgerufen werden sollen, oder Hauptmenü-Einstellungen
		if (SceneManager.GetActiveScene ().name != "mmenu") {
			mainMenuButton.SetActive(true);
			retryButton.SetActive(true);
			resetProgressButton.SetActive(false);
			GameManager.OnChangeGameState(GameManager.GameState.ingame_options);
		} else {
			mainMenuButton.SetActive(false);
			retryButton.SetActive(false);
			resetProgressButton.SetActive(true);
			GameManager.OnChangeGameState(GameManager.GameState.options);
		}
		//Slidervariablen auf Höhe der aktuell eingestellten spielintern globalen Variablen einstellen. 
		//Lautstärke von Musik und Effekten
		sfxSlider.value = GameManager.sfxVolume;
		musicSlider.value = GameManager.musicVolume;
		
		if (GameManager.fullscreen) {
			fullscreen.isOn = true;
		} else {
			fullscreen.isOn = false;
		}
		// goreOff is stored as an int: 0 leaves the toggle unchecked and any other value checks
		// it, matching the 1/0 written by SwitchGore.
		if (GameManager.goreOff == 0) {
			goreoff.isOn = false;
		} else {
			goreoff.isOn = true;
		}

		// Setting both the restore target and the live selection makes UpdateCycle fall back to
		// SliderSFX. GameObject.Find only returns active objects with that exact name.
		EventSystem.current.firstSelectedGameObject = GameObject.Find("SliderSFX");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("SliderSFX"));

	}

	//Lautstärkeeinstellungen
	//Lautstärken globaler Sound
	public void ChangeSFX(){
		GameManager.sfxVolume = sfxSlider.value;
		// Both volume setters update the GameManager static first and then send the same "update
		// volume" message, so listeners read the new value.
		Messenger.Broadcast ("update volume");
	}
	//Lautstärken für Musik
	public void ChangeMusic(){
		GameManager.musicVolume = musicSlider.value;
		Messenger.Broadcast ("update volume");
	}

	//Fullscreen umschalten
	public void SwitchFullscreen(){
		// Applies the mode through GameManager and records the flag that InitializeOptions reads
		// the next time the menu opens.
		if (fullscreen.isOn == true) {
			GameManager.SetFullScreen();
			GameManager.fullscreen = true;
		} else {
			GameManager.SetWindow();
			GameManager.fullscreen = false;
		}
	}
	public void SwitchGore(){
		//goreOff als Integervariable gespeichert.
		if (goreoff.isOn == true) {
			GameManager.goreOff = 1;
		} else {
			GameManager.goreOff = 0;
		}
	}
	
	//Menü schließen
	public void CloseOptions(){
		//Je nachdem, aus welchem Menu schließen wir kommen: Hauptmenü oder InGame
		if (SceneManager.GetActiveScene ().name == "mmenu") {
			// Both branches save with slot argument 0. The menu branch hands selection back to the
			// MMenuManager found by name. The in-game branch restores time scale 1, sets the
			// mission state and hides the cursor.
			GameManager.OnSaveGame (0);
			GameObject.Find ("MMenuManager").GetComponent<MMenuManager> ().OnResetSelected ();
			GameManager.gameState = GameManager.GameState.menu;
		} else {
			GameManager.OnSaveGame(0);
			Time.timeScale = 1;
			GameManager.gameState = GameManager.GameState.mission;
			Cursor.visible = false;
		}
		// The 0.05 second delay leaves the object alive until the end of that short wait.
		Destroy (this.gameObject, 0.05f);
	}
	//Zurück zum Hauptmenü
	public void BackToMain(){
		// Only opens the dialog; the scene change happens in OnConfirmationDialogYes.
		OnConfirmationDialog ();
	}

	public void OnConfirmationDialog(){
		confirmationDialog.SetActive (true);
		GameManager.gameState = GameManager.GameState.ingame_confirmation;
		EventSystem.current.firstSelectedGameObject = GameObject.Find ("CancelButton");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("CancelButton"));
	}

	public void OnConfirmationDialogYes(){
		// Time.timeScale is global and survives scene loads, so it is reset before returning to
		// "mmenu".
		Time.timeScale = 1;
		GameManager.OnSaveGame (0);
		SceneManager.LoadScene ("mmenu");
	}

	public void OnConfirmationDialogCancel(){
		// Focus returns to SliderSFX, the same target InitializeOptions sets.
		if (SceneManager.GetActiveScene ().name == "mmenu") {
			GameManager.OnChangeGameState(GameManager.GameState.options);
		} else {
			GameManager.OnChangeGameState(GameManager.GameState.ingame_options);
		}
		EventSystem.current.firstSelectedGameObject = GameObject.Find ("SliderSFX");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("SliderSFX"));
		confirmationDialog.SetActive (false);
	}

	public void OnShowControls(){
		controlsDialog.SetActive (true);
		GameManager.gameState = GameManager.GameState.controls;
		EventSystem.current.firstSelectedGameObject = GameObject.Find ("BackButton");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("BackButton"));
	}

	public void OnCloseControls(){
		if (SceneManager.GetActiveScene ().name == "mmenu") {
			GameManager.OnChangeGameState(GameManager.GameState.options);
		} else {
			GameManager.OnChangeGameState(GameManager.GameState.ingame_options);
		}
		EventSystem.current.firstSelectedGameObject = GameObject.Find ("SliderSFX");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("SliderSFX"));
		controlsDialog.SetActive (false);
	}

	public void OnRestartMission(){
		// Restored before the coroutine because WaitForSeconds counts scaled time; at a time scale
		// of 0 the 0.5 second wait would not finish.
		Time.timeScale = 1;
		StartCoroutine (RestartMission ());
	}

	public IEnumerator RestartMission(){
		yield return new WaitForSeconds (0.5f);
		// Reloads whichever scene is active, with the game state set to restart first.
		GameManager.gameState = GameManager.GameState.restart;
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}
	//Sound beim Klicken eines Knopfes
	public void OnPlayNavigateSound(){
		// Clones the active scene object named "sfx_object" at this menu's position and plays the
		// named clip on the copy. Pitch is forced to 1 in case the template holds another value.
		GameObject sfx = Instantiate (GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
		sfx.name = gameObject.name + "_sfx_object";
		sfx.GetComponent<AudioSource> ().pitch = 1f;
		sfx.GetComponent<SFXObject> ().OnPlaySound ("mmenu_navigate", 1.0f);
	}
	public void OnPlayConfirmSound(){
		GameObject sfx = Instantiate (GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
		sfx.name = gameObject.name + "_sfx_object";
		sfx.GetComponent<AudioSource> ().pitch = 1f;
		sfx.GetComponent<SFXObject> ().OnPlaySound ("click", 2f);
	}

	public void OnShowReset(){
		resetConfirmationDialog.SetActive (true);
		GameManager.gameState = GameManager.GameState.reset;
		EventSystem.current.firstSelectedGameObject = GameObject.Find ("CancelButton");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("CancelButton"));
	}

	public void OnResetDialogCancel(){
		//Je nachdem, ob es in den Einstellungen aus dem InGame-Menü aufgerufen worden ist oder nicht
		if (SceneManager.GetActiveScene ().name == "mmenu") {
			GameManager.OnChangeGameState(GameManager.GameState.options);
		} else {
			GameManager.OnChangeGameState(GameManager.GameState.ingame_options);
		}
		// Unlike the other cancels, this one returns focus to ResetButton rather than the SFX
		// slider.
		EventSystem.current.firstSelectedGameObject = GameObject.Find ("ResetButton");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("ResetButton"));
		resetConfirmationDialog.SetActive (false);
	}

	public void OnReset(){
		// Afterwards the state is set to options, not ingame_options; InitializeOptions only shows
		// the reset button in "mmenu".
		PlayerPrefs.DeleteAll (); //Alle Spieleinstellungen und Daten im Script löschen.
		GameManager.OnFirstStart (); //Neudefinition im Game Manager
		resetConfirmationDialog.SetActive (false);
		GameManager.OnChangeGameState (GameManager.GameState.options);
		EventSystem.current.firstSelectedGameObject = GameObject.Find ("ResetButton");
		EventSystem.current.SetSelectedGameObject (GameObject.Find ("ResetButton"));
	}
}
