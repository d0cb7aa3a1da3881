/*
 * Sets this object's MeshRenderer sorting order on Awake, defaulting to 105.
 */
using UnityEngine;

public class SortingEnforcer : MonoBehaviour
{
	public int aimedOrder;

	void Awake () 
	{		
		if (aimedOrder == 0) 
		{
			aimedOrder = 105;
		}

		gameObject.GetComponent<MeshRenderer>().sortingOrder = aimedOrder;
	}
}
