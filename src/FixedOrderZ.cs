using UnityEngine;

/// <summary>
/// Creates a fixed order for the sortering layer based on the y coordinate
/// This fixed order will ensure that in case of overlapping, the one in the backgound will be sorted first
/// </summary>
public class FixedOrderZ : MonoBehaviour {
	
	private int zOrder;

	void Start()
	{
		// The sorting order is the absolute value of y divided by 22, truncated, for example y =
		// -100 gives 4. It is read once in Start, so an object that moves later keeps its first
		// order.
		zOrder = Mathf.Abs((int)(gameObject.transform.position.y / 22f));
		gameObject.GetComponent<SpriteRenderer>().sortingOrder = zOrder;

	}
}
