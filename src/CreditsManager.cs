/*
 * Handles scene switching for the demo and credits screens: demoscreen goes to credits, and
 * credits goes to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CreditsManager : MonoBehaviour {

	public string urlAdress;
	
	public void OnBackToMain()
	{
	  if (SceneManager.GetActiveScene().name == "demoscreen")
	  {
	  SceneManager.LoadScene("credits");
	  }
	  if (SceneManager.GetActiveScene().name == "credits")
	  {
	  SceneManager.LoadScene("mmenu");
	  }
	}


	void Update()
	{
		// Re-selects the default button whenever nothing is selected, keeping keyboard focus.
		if (EventSystem.current.currentSelectedGameObject == null) 
     	{
         EventSystem.current.SetSelectedGameObject(EventSystem.current.firstSelectedGameObject);
     	}
	}

}
