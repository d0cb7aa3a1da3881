/*
 * Marks a finish marker's objective done when a Player-tagged object or one named jeep_pointer
 * enters its trigger. OnLevelFinish first marks every Protect objective whose object still exists,
 * then sets this marker's objective and asks Mission to check completion, so the protected
 * objectives are already counted. On Mobile the MapItem component is disabled at Start.
 */
using UnityEngine;

public class LevelFinish : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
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
            // The index comes from the Objective component on this object, and the object named
            // Mission must be present, as checked above.
            GameObject.Find("Mission").GetComponent<Mission>().objectiveFinished[gameObject.GetComponent<Objective>().objectiveID] = true;
            GameObject.Find("Mission").GetComponent<Mission>().CheckMissionCompletion("marker_finish");

        }



	}

	public void OnCheckProtectObjectives()
	{
		// Every Protect objective whose object still stands is done once the finish is reached.
		if (GameObject.Find("Mission") != null)
		{
			Mission _mission = GameObject.Find("Mission").GetComponent<Mission>();
			// Objective slots are numbered from 1 to missionObjNumber inclusive.
			for (int i = 1; i <= _mission.missionObjNumber; i++)
			{
				if (_mission.objectiveType[i] == Objective.ObjectiveType.Protect.ToString() && _mission.objectiveItems[i] != null)
				{
					_mission.objectiveFinished[i] = true;
				}
			}
		}
	}

}
