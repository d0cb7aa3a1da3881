/*
 * Runs the level selection menu. On start it marks the game as being in a menu, enables a button
 * for each unlocked level, sets the first locked level as GameManager.progress, selects that
 * button and shows its localized mission title. Clicking a level stores its number in the same
 * shared progress value and refreshes the title, and OnGo then loads the briefing scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		GameManager.gameState = GameManager.GameState.menu;

		//initialize all levels
		InitializeLevels();
	}
	
	// Update is called once per frame
	void Update () 
	{

		// When nothing is selected, keyboard or gamepad navigation has no starting point. Falling
		// back to firstSelectedGameObject, which InitializeLevels sets to the current level
		// button, restores focus on the next frame.
		if(EventSystem.current.currentSelectedGameObject == null)
		{
			EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
		}
	}

	public void OnSelectLevel(GameObject _level)
	{

		//check if button is interactible
		if(_level.GetComponent<Button>().interactable)
		{
			// Buttons must be named "level" followed by a number. Skipping those five letters
			// turns "level7" into 7, and a non-numeric suffix makes Convert throw.
			int _progress = System.Convert.ToInt32(_level.name.Substring(5));
			GameManager.progress = _progress;

			GameObject _mission = (GameObject)Resources.Load ("missions/MissionParameters" + GameManager.progress.ToString());
			
			GameObject localizationContainer = (GameObject)Resources.Load ("localization/LocalizationContainer");
			Localization localization = localizationContainer.GetComponent<Localization>();

			// The title key joins "txt_missiontitle" with the prefab's missionID, so missionID 4
			// looks up "txt_missiontitle4". The label then reads as the mission word, a space, the
			// level number, a colon and that title.
			GameObject.Find("txtMissionName").GetComponent<Text>().text = localization.GetString(GameManager.gameLanguage,"txt_mission") + " " + GameManager.progress.ToString() + ": " + localization.GetString(GameManager.gameLanguage,"txt_missiontitle"+_mission.GetComponent<MissionParameters>().missionID.ToString());
		}

	}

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

	public void OnGo()
	{
		SceneManager.LoadScene("briefing");
	}

	public void OnBack()
	{
		SceneManager.LoadScene("mmenu");
	}

	public void InitializeLevels()
	{
		// Indices run from 1 to levelLimit, so levelUnlocked needs at least levelLimit + 1
		// entries. The first level flagged 0 becomes progress, so flags 1, 1, 0 give progress 3;
		// if no flag is 0, progress keeps its earlier value.
		for( int i = 1 ; i <= GameManager.levelLimit ; i++ )
		{
			if(GameManager.levelUnlocked[i] == 0)
			{
				//asign the last selected
				GameManager.progress = i;
				break;
			}

		}

		if(GameManager.progress > GameManager.levelLimit)
		{
			GameManager.progress = GameManager.levelLimit;
		}

		//enable and probably disable them
		for( int i = 1 ; i <= GameManager.levelLimit ; i++ )
		{
			if(GameManager.levelUnlocked[i] == 1)
			{
				// Only a flag of exactly 1 enables a button, any other value disables it, and
				// levels with no button in the scene are skipped.
				if(GameObject.Find("level"+i.ToString()) != null) GameObject.Find("level"+i.ToString()).GetComponent<Button>().interactable = true;
			}
			else
			{
				if(GameObject.Find("level"+i.ToString()) != null) GameObject.Find("level"+i.ToString()).GetComponent<Button>().interactable = false;
			}
		}

		// The current level's button is enabled even though its flag is 0, so the next unplayed
		// level can be picked. It also becomes the fallback selection that Update returns to.
		if(GameObject.Find("level"+GameManager.progress.ToString()) != null && GameManager.progress <= GameManager.levelLimit)
		{
			GameObject.Find("level"+GameManager.progress.ToString()).GetComponent<Button>().interactable = true;
			EventSystem.current.firstSelectedGameObject = GameObject.Find("level"+GameManager.progress.ToString()); 
			EventSystem.current.SetSelectedGameObject(GameObject.Find("level"+GameManager.progress.ToString()));
		}

		//mission fix
		GameObject _mission = (GameObject)Resources.Load ("missions/MissionParameters" + GameManager.progress.ToString());
		
		//localization
		GameObject localizationContainer = (GameObject)Resources.Load ("localization/LocalizationContainer");
		Localization localization = localizationContainer.GetComponent<Localization>();

		GameObject.Find("txtMissionName").GetComponent<Text>().text = localization.GetString(GameManager.gameLanguage,"txt_mission") + " " + GameManager.progress.ToString() + ": " + localization.GetString(GameManager.gameLanguage,"txt_missiontitle"+_mission.GetComponent<MissionParameters>().missionID.ToString());
	}

}
