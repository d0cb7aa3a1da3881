using UnityEngine;

/// <summary>
/// Each sprite switches the rendering of its own SpriteRenderer as cameras gain or lose sight of
/// it; the renderer stays enabled, so it keeps receiving these callbacks.
/// </summary>
public class SpriteOcclusion : MonoBehaviour 
{
	
	void OnBecameVisible()
	{
		gameObject.GetComponent<SpriteRenderer>().forceRenderingOff = false;
	}
	
	void OnBecameInvisible()
	{
		gameObject.GetComponent<SpriteRenderer>().forceRenderingOff = true;
	}
}
