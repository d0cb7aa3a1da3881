using UnityEngine;

public class LevelFinish : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	    // The map marker is hidden on the Mobile edition.
	    if (GameManager.gameEdition == "Mobile")
		{
			if (gameObject.GetComponent<MELNEDOR.MapItem>() != null)
			{
	            gameObject.GetComponent<MELNEDOR.MapItem>().enabled = false;
			}
        }

	}

	void OnTriggerEnter(Collider other)
	{
		// The "jeep_pointer" object can also finish the level, not only Player-tagged objects.
		if (other.gameObject.tag == "Player" || other.gameObject.name == "jeep_pointer")
		{
			OnLevelFinish ();
		}

	}

	public void OnLevelFinish()
	{

		OnCheckProtectObjectives ();

        if (GameObject.Find("Mission") != null)
        {
            // This object needs an Objective component whose objectiveID is a valid index into
            // objectiveFinished.
            GameObject.Find("Mission").GetComponent<Mission>().objectiveFinished[gameObject.GetComponent<Objective>().objectiveID] = true;
            // The finish can trigger more than once. Each trigger sets the flag again and asks
            // Mission to re-check completion.
            GameObject.Find("Mission").GetComponent<Mission>().CheckMissionCompletion("marker_finish");

        }



	}

	public void OnCheckProtectObjectives()
	{

	}

}
