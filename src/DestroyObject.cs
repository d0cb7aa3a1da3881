using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys a spawned effect or projectile after timeToDestroy seconds.
/// </summary>
public class DestroyObject : MonoBehaviour {

	public float timeToDestroy;
	public GameObject ricoPrefab;

	void Awake () {
		// use a fixed lifetime for fire effects on mobile devices
		if (gameObject.name.Contains("fire") && GameManager.gameEdition == "Mobile")
		{
			timeToDestroy = 10;
		}

		Destroy(gameObject,timeToDestroy);
		// The coroutine fires 0.05 seconds before destruction so the ricochet spawns while the
		// object still exists.
		StartCoroutine(DestroyThisObject());
		
	}
	
	void OnCollisionEnter(Collision other){
		
		gameObject.GetComponent<BoxCollider>().enabled = false;
		gameObject.GetComponent<SpriteRenderer>().enabled = false;
		// Stops the end-of-life ricochet, so a projectile that collides never spawns a second one.
		StopAllCoroutines ();

		// check if the particle has a trail renderer
		if (gameObject.GetComponentInChildren<TrailRenderer>() != null)
		{
			gameObject.GetComponentInChildren<TrailRenderer>().enabled = false;
		}	

		// rico effect
		if (gameObject.name == "bullet(Clone)")
		{
			// check if projectile hit something
			if (other.gameObject.name == "enemybullet(Clone)" || other.gameObject.name == "bullet(Clone)")
			{
				if (ricoPrefab != null)
				{
					GameObject ricoPart = Instantiate(ricoPrefab, transform.position, transform.rotation) as GameObject;
					if (gameObject.GetComponent<AudioSource>().clip != null)
					{
						gameObject.GetComponent<AudioSource>().Play();
					}
				}
			}
		}

		// this is here to make sure the explosion effect happens all the time, despite bugs with the trail renderer
		if (
			gameObject.name != "cannonball" && 
			gameObject.name != "bullet" && 
			gameObject.name != "enemybullet" && 
			gameObject.name != "stab" && 
			gameObject.name != "missile" && 
			gameObject.name != "flame"
		)
		{
			Destroy(gameObject, 1f);
		}
	}

	public IEnumerator DestroyThisObject () {
		// A timeToDestroy below 0.05 gives a negative wait, which ends on the next frame.
		yield return new WaitForSeconds(timeToDestroy - 0.05f);

		// rico effect
		if (gameObject.name == "bullet(Clone)" || gameObject.name == "enemybullet(Clone)")
		{
			if (ricoPrefab != null)
			{
				GameObject ricoPart = Instantiate(ricoPrefab, transform.position, transform.rotation) as GameObject;
			}
		}	
	}
}
