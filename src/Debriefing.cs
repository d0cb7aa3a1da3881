/*
 * Runs the end-of-mission results screen. On Start it stores the best money score for the current
 * progress slot, totals all level scores, notes whether this scene was played before, saves,
 * checks achievements and advances progress. ListDebriefing then counts soldiers and objects up on
 * screen with ticking sounds before showing money and the total. Button handlers pick the next
 * scene, open or close the exit confirmation dialog, and play menu sounds. The dialog handlers
 * switch gameState and the selected button together, so Update's re-selection lands on the visible
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public class Debriefing : MonoBehaviour {

	public int collectedMoney;
	public int killedEnemies;
	public int destroyedProps;
	public GameObject confirmationDialog;
	public GameObject txtSoldiers;
	public GameObject txtObjects;
	public GameObject txtMoney;
	public GameObject txtTotal;
	/// <summary>
	/// Read by OnNextMission to decide whether an episode scene plays before the next briefing.
	/// </summary>
	public bool firstTimeLevel;

	void Start () {
		InitializeDebriefing();
	}
	
	// Update is called once per frame
	void Update () {
		// Whenever focus is lost, this selects firstSelectedGameObject, which this class points at
		// ProceedButton or CancelButton depending on whether the confirmation dialog is open.
		if (EventSystem.current.currentSelectedGameObject == null) 
     	{
         EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
     	}
	}

	void InitializeDebriefing()
	{
		// save the score
		if (GameManager.levelScore[GameManager.progress] == 0)
		{
			// A zero slot counts as never scored; otherwise the higher score is kept, so a stored
			// 300 becomes 450 after earning 450 but stays 300 after earning 200.
			GameManager.levelScore[GameManager.progress] = GameManager.currentMoney;
		}
		else if(GameManager.levelScore[GameManager.progress] < GameManager.currentMoney)
		{
			GameManager.levelScore[GameManager.progress] = GameManager.currentMoney;
		}

		GameManager.gameScore = 0;

		// Sums slots 1 to 30 only, so levelScore needs at least 31 entries and slot 0 never counts
		// toward gameScore.
		for (int i = 1 ; i <= 30 ; i++)
		{
			GameManager.gameScore += GameManager.levelScore[i];
		}

		// check if it's the first time the mission is played
		if (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name) == 0)
		{
			// yes
			firstTimeLevel = true;
		}
		else
		{
			// no
			firstTimeLevel = false;
		}
		
		// save game
		GameManager.OnSaveGame(GameManager.progress);

		// check achievements
		GameManager.CheckAchievements();

		// update progress
		if (SceneManager.GetActiveScene().name != "level" + GameManager.levelLimit)
		{
			// Progress is not advanced on the scene named level plus levelLimit, which
			// OnNextMission also treats as the final mission.
			GameManager.progress ++;
		}

		// update game state
		GameManager.gameState = GameManager.GameState.debriefing;

		// update mouse cursor
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;

		StartCoroutine(ListDebriefing());

		// update button selection
		EventSystem.current.firstSelectedGameObject = GameObject.Find("ProceedButton");
      	EventSystem.current.SetSelectedGameObject(GameObject.Find("ProceedButton"));

	}

	IEnumerator ListDebriefing () 
	{
		// get the localization container
		Localization _localizationObject = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();

		// Counts up one step every 0.02 seconds with a tick each step, so 50 soldiers take about a
		// second. A count of zero skips the loop and leaves the text as set in the scene.
		for (int i = 1; i <= GameManager.currentSoldierNumber ; i++)
		{
			txtSoldiers.GetComponent<Text>().text = i.ToString();

			// Each tick clones the scene's sfx_object, so that object must exist while the
			// debriefing runs.
			GameObject countSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
			countSFX.name = gameObject.name + "_sfx_object";
			countSFX.GetComponent<AudioSource>().pitch = 1;
			countSFX.GetComponent<SFXObject>().OnPlaySound("tick",0.3f);

			yield return new WaitForSeconds(0.02f);
		}

		for (int i = 1; i <= GameManager.currentObjectsNumber ; i++)
		{
			txtObjects.GetComponent<Text>().text = i.ToString();

			GameObject countSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
			countSFX.name = gameObject.name + "_sfx_object";
			countSFX.GetComponent<AudioSource>().pitch = 1;
			countSFX.GetComponent<SFXObject>().OnPlaySound("tick",0.3f);
			yield return new WaitForSeconds(0.02f);
		}

		yield return new WaitForSeconds(0.5f);

		txtMoney.GetComponent<Text>().text = GameManager.currentMoney.ToString();

		GameObject moneySFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		moneySFX.name = gameObject.name + "_sfx_object";
		moneySFX.GetComponent<AudioSource>().pitch = 1;
		moneySFX.GetComponent<SFXObject>().OnPlaySound("tick",0.3f);

		yield return new WaitForSeconds(0.5f);

		// The total shows gameScore, the sum of all stored level scores, rather than this
		// mission's money.
		txtTotal.GetComponent<Text>().text = _localizationObject.GetString(GameManager.gameLanguage, "txt_total") + GameManager.gameScore.ToString();

		GameObject totalSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		totalSFX.name = gameObject.name + "_sfx_object";
		totalSFX.GetComponent<AudioSource>().pitch = 1;
		totalSFX.GetComponent<SFXObject>().OnPlaySound("tick",0.3f);

	}

	public void OnMainMenu()
	{
		GameManager.OnLoadGame();
		SceneManager.LoadScene("mmenu");
	}

	public void OnNextMission()
	{
		// check if it's not the last level
		if (SceneManager.GetActiveScene().name != "level" + GameManager.levelLimit)
		{
			GameManager.OnLoadGame();
			// Every fifth level opens its episode scene, from episode1 after level5 up to episode6
			// after level30, but only on a first play. Replays and all other levels go straight to
			// briefing.
			if (SceneManager.GetActiveScene().name=="level5" || SceneManager.GetActiveScene().name == "level10" || SceneManager.GetActiveScene().name == "level15" || SceneManager.GetActiveScene().name == "level20" || SceneManager.GetActiveScene().name == "level25" || SceneManager.GetActiveScene().name == "level30")
			{
					if (SceneManager.GetActiveScene().name == "level5")
					{
						if (firstTimeLevel)
						{
							SceneManager.LoadScene("episode1");							
						}
						else
						{
							SceneManager.LoadScene("briefing");
						}
					}
					if (SceneManager.GetActiveScene().name == "level10")
					{
						if (firstTimeLevel)
						{
							SceneManager.LoadScene("episode2");							
						}
						else
						{
							SceneManager.LoadScene("briefing");
						}
					}
					if (SceneManager.GetActiveScene().name == "level15")
					{
						if (firstTimeLevel)
						{
							SceneManager.LoadScene("episode3");							
						}
						else
						{
							SceneManager.LoadScene("briefing");
						}
					}
					if (SceneManager.GetActiveScene().name == "level20")
					{
						if (firstTimeLevel)
						{
							SceneManager.LoadScene("episode4");							
						}
						else
						{
							SceneManager.LoadScene("briefing");
						}
					}
					if (SceneManager.GetActiveScene().name == "level25")
					{
						if (firstTimeLevel)
						{
							SceneManager.LoadScene("episode5");							
						}
						else
						{
							SceneManager.LoadScene("briefing");
						}
					}
					if (SceneManager.GetActiveScene().name == "level30")
					{
						if (firstTimeLevel)
						{
							SceneManager.LoadScene("episode6");							
						}
						else
						{
							SceneManager.LoadScene("briefing");
						}
					}
			}
			else
			{
				SceneManager.LoadScene("briefing");
			}
		}
		else
		{
			// go back to demoscreen
			SceneManager.LoadScene("demoscreen");
		}
	}

	public void OnExitMission()
	{
		// The confirmation state and the dialog are set together here and undone together in
		// OnCancelExitMission.
		GameManager.gameState = GameManager.GameState.debriefing_confirmation;
		confirmationDialog.SetActive(true);
		
		// update button selection
      	EventSystem.current.firstSelectedGameObject = GameObject.Find("CancelButton");
      	EventSystem.current.SetSelectedGameObject(GameObject.Find("CancelButton"));
	}

	public void OnCancelExitMission()
	{
		GameManager.gameState = GameManager.GameState.debriefing;
		confirmationDialog.SetActive(false);
		// update button selection
      	EventSystem.current.firstSelectedGameObject = GameObject.Find("ProceedButton");
      	EventSystem.current.SetSelectedGameObject(GameObject.Find("ProceedButton"));
	}

	public void OnPlayNavigateSound()
    {
        // The navigation and confirm sounds both use a cloned sfx_object and differ only in clip
        // name and the value passed to OnPlaySound.
        GameObject sfxObject = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
        sfxObject.name = gameObject.name + "_sfx_object";
        sfxObject.GetComponent<AudioSource>().pitch = 1;
        sfxObject.GetComponent<SFXObject>().OnPlaySound("mmenu_navigate",1f); 
    }

    public void OnPlayConfirmSound()
    {
        GameObject sfxObject = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
        sfxObject.name = gameObject.name + "_sfx_object";
        sfxObject.GetComponent<AudioSource>().pitch = 1;
        sfxObject.GetComponent<SFXObject>().OnPlaySound("click",2f); 
    }
}
