/*
 * Marks a scene object as a mission objective. Mission.InitializeObjectives gives it its
 * objectiveID. Every objective except the finish marker gets an objective pointer as a child.
 * Group objectives count their members down, and when the count reaches zero they mark their slot
 * finished in the Mission object and ask it to check completion.
 */
using UnityEngine;
 
public class Objective : MonoBehaviour
{
    public enum ObjectiveType
    {
        Reach = 0,
        Find = 1,
        Release = 2,
        Destroy = 3,
        Eliminate = 4,
        Protect = 5
    }

    public int objectiveID;
    public ObjectiveType missionObjective;
    public bool objectiveFinished;
    public string alias;
    
    [Header("Group objective")]
    public Transform groupObjectiveID;
    public int groupObjectiveNumber = 0;
	
	// Use this for initialization
	void Start ()
    {
        objectiveFinished = false;
        InitializeObjectivePointer();
	}

    // initialize objective soldier pointer
    public void InitializeObjectivePointer()
    {
        if (gameObject.name != "marker_finish")
        {
            GameObject _pointerObject = Resources.Load<GameObject>("markers/" + "objective_pointer");
            GameObject _pointerHolder = Instantiate(_pointerObject, transform.position, transform.rotation) as GameObject;
            _pointerHolder.transform.parent = transform;
        }
    }

    // check group objective
    public void CheckGroupObjective(Transform _groupObject)
    {
        // Each call counts off one member, and only the call that brings the count to exactly zero
        // reports. With a count of 3, the third call reports, and any later call takes the count
        // negative without reporting.
        groupObjectiveNumber--;

        if (groupObjectiveNumber == 0)
        {
           GameObject _instaTextHolder = Instantiate(Resources.Load<GameObject>("markers/" + "InstaText"), _groupObject.position, _groupObject.rotation) as GameObject;
           _instaTextHolder.GetComponentInChildren<UnityEngine.UI.Text>().text = missionObjective.ToString() + " " + alias;   

           GameObject.Find("Mission").GetComponent<Mission>().objectiveFinished[gameObject.GetComponent<Objective>().objectiveID] = true;
           // Passing the object's name is what lets the finish marker itself trigger success in
           // CheckMissionCompletion.
           GameObject.Find("Mission").GetComponent<Mission>().CheckMissionCompletion(gameObject.name);
        }
    }
}
