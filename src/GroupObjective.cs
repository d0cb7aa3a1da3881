using UnityEngine;
/// <summary>
/// Stores the gorup objective.
/// </summary>
public class GroupObjective : MonoBehaviour {

	public GameObject objectiveCollector;
	public GameObject arrow;

	// Use this for initialization
	void Start () 
	{
		// The pointer is parented to this objective so it follows it, and it is destroyed when the
		// group objective is sent.
		arrow = Instantiate(Resources.Load<GameObject>("markers/objective_pointer"), transform.position, transform.rotation) as GameObject;
		arrow.transform.parent = gameObject.transform;
	}

	/// <summary>
	/// Activated when there are no more enemies in  the quantum point
	/// Sends the group objective to the manager
	/// </summary>
	public void SendGroupObjective()
	{
		Destroy(arrow);
		// objectiveCollector must hold an Objective component; this transform identifies which
		// group finished.
		objectiveCollector.GetComponent<Objective>().CheckGroupObjective(gameObject.transform);
	}

}
