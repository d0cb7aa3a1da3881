using UnityEngine;

/// <summary>
/// Each sprite switches its own SpriteRenderer as cameras gain or lose sight of it.
/// </summary>
public class SpriteOcclusion : MonoBehaviour 
{
	
	void OnBecameVisible()
	{
		(gameObject.GetComponent<SpriteRenderer>())
			.enabled = true;
	}
	
	void OnBecameInvisible()
	{
		(gameObject.GetComponent<SpriteRenderer>())
			.enabled = false;
	}
}
