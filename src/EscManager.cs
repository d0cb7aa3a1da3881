/*
 * Routes the Cancel button to whichever screen GameManager.gameState says is open. During a
 * mission it pauses the game and opens the options menu. In the other listed states it calls the
 * cancel or exit handler on the object named Options, MissionFailed or Debriefing.
 */
using UnityEngine;

public class EscManager : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
		if (Input.GetButtonDown("Cancel"))
		{
			switch (GameManager.gameState)
			{
			case GameManager.GameState.mission:
				if (GameObject.Find ("Options") == null) 
				{
					// A time scale of zero freezes time-based gameplay while the menu is shown.
					Time.timeScale = 0; 
					GameObject optionsPrefab = Resources.Load<GameObject>("menus/Options");
					GameObject options = Instantiate(optionsPrefab, Vector3.zero, transform.rotation);
					options.name = "Options";
					Cursor.visible = true;
					Cursor.lockState = CursorLockMode.None;
				}
				break;
			case GameManager.GameState.ingame_options:
				GameObject.Find ("Options").GetComponent<OptionsManager>().CloseOptions();
				Cursor.visible = false;
				break;
			case GameManager.GameState.ingame_confirmation:
				GameObject.Find ("Options").GetComponent<OptionsManager>().OnConfirmationDialogCancel();
				break;
			case GameManager.GameState.restart_confirmation:
				if(GameObject.Find ("MissionFailed")!= null)
					GameObject.Find ("MissionFailed").GetComponent<MissionFailedManager>().OnCancelExitMission();
				break;
			case GameManager.GameState.restart:
				if(GameObject.Find ("MissionFailed")!= null)
					GameObject.Find ("MissionFailed").GetComponent<MissionFailedManager>().OnExitMission();
				break;
			case GameManager.GameState.debriefing:
				if(GameObject.Find ("Debriefing")!= null)
					GameObject.Find ("Debriefing").GetComponent<Debriefing>().OnExitMission();
				break;
			case GameManager.GameState.debriefing_confirmation:
				if(GameObject.Find ("Debriefing")!= null)
					GameObject.Find ("Debriefing").GetComponent<Debriefing>().OnCancelExitMission();
				break;
			case GameManager.GameState.reset:
				if(GameObject.Find ("Options")!= null)
					GameObject.Find ("Options").GetComponent<OptionsManager>().OnResetDialogCancel();
				break;
			// Any other state ignores Cancel.
			default:
				break;
			}
		}
	}
}
