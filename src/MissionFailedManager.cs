/*
 * Runs the mission-failed menu. On start it sets the restart state, frees the cursor and focuses
 * the Restart button. A coroutine then repeats every 0.2 seconds and puts focus back on the first
 * selected button whenever nothing is selected, so controller navigation never gets lost. Restart
 * reloads the active scene and Main Menu loads "mmenu". Exit opens a confirmation dialog and moves
 * focus to Cancel, and Cancel undoes all of it. The two sound handlers clone the scene's
 * sfx_object to play a one-off sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MissionFailedManager : MonoBehaviour
{
    public GameObject confirmationDialog;

 	// Use this for initialization 
    void Start()
    {
        GameManager.gameState = GameManager.GameState.restart;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        EventSystem.current.firstSelectedGameObject = GameObject.Find("RestartButton");
        EventSystem.current.SetSelectedGameObject(GameObject.Find("RestartButton"));

        StartCoroutine(UpdateCycle());
	}

    /// <summary>
    /// Each pass schedules the next one, so the check keeps running until this object is destroyed.
    /// </summary>
    public IEnumerator UpdateCycle()
    {
        // cheks on controller navigation
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
        }

        yield return new WaitForSeconds(0.2f);

        StartCoroutine(UpdateCycle());
    }

    public void OnMainMenu()
    {
        SceneManager.LoadScene("mmenu");
    }

    public void OnRestartMission()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnExitMission()
    {
        // Switching to the restart_confirmation state and focusing Cancel makes an accidental
        // confirm harmless.
        GameManager.gameState = GameManager.GameState.restart_confirmation;

        confirmationDialog.SetActive(true);  

        EventSystem.current.firstSelectedGameObject = GameObject.Find("CancelButton");
        EventSystem.current.SetSelectedGameObject(GameObject.Find("CancelButton"));
    }

    public void OnCancelExitMission()
    {
        GameManager.gameState = GameManager.GameState.restart;

        confirmationDialog.SetActive(false);

        EventSystem.current.firstSelectedGameObject = GameObject.Find("RestartButton");
        EventSystem.current.SetSelectedGameObject(GameObject.Find("RestartButton"));
    }

    public void OnPlayNavigateSound()
    {
        GameObject _sfxObject = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
        _sfxObject.name = gameObject.name + "_sfx_object";
        _sfxObject.GetComponent<AudioSource>().pitch = 1f;
        _sfxObject.GetComponent<SFXObject>().OnPlaySound("mmenu_navigate", 1f);
    }

    public void OnPlayConfirmSound()
    {
        GameObject _sfxObject = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
        _sfxObject.name = gameObject.name + "_sfx_object";
        _sfxObject.GetComponent<AudioSource>().pitch = 1f;
        _sfxObject.GetComponent<SFXObject>().OnPlaySound("click", 2f);
    }
}
