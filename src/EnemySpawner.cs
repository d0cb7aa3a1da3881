using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

/// <summary>
/// Creates enemies based on interval of time, you can put as many of these as you like
/// My suggestion is to keep the interval at two seconds if you have a 2 min respawn, and enemy number blank
/// </summary>
public class EnemySpawner : MonoBehaviour
{
	public int enemyNumber; //if you feel like only a certain number of enemies should be respawned...only use this when you want this to start spawning
	public float spawnInterval; //if you want them to spawn faster you can change this number to a smaller one - I have it as 2 seconds for most things
	public float spawnDistance; //currently unused, but feel free to have an enemy spawn a certain distance from the player
	public GameObject spawnTrigger; //you can add a spawn trigger so the enemies only spawn when the player is in a certain area
	public int enemyCounter; //switched onto public for debugging testing, but is the count of enemies that spawn from the spawner
	/// <summary>
	/// Set by the trigger callbacks below; OnTriggerStay keeps it true if the enter event was
	/// missed.
	/// </summary>
	public bool playerNear; //determines if the player is near the spawner, enemies are only created while it is
	public EnemyType enemyType; //chooses the type of enemy to spawn

	/// <summary>
	/// resets the enemy counter
	/// </summary>
	void Start ()
	{
		enemyCounter = 0;
	}

	/// <summary>
	/// object enable is used for level restarting - when this is enabled, just restart the courotine
	/// </summary>
	void OnEnable()
	{
		// Runs on every enable, including the first, so a level restart that re-enables the object
		// restarts the spawn chain.
		StartCoroutine(SpawnEnemy());
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}
	/// <summary>
	/// Coroutine activated by object enable - spawns enemies in a daisy chain coroutine, to finish you must choose the amount of enemies and have a need to have an enemy spawn at a certain location
	/// </summary>
	public IEnumerator SpawnEnemy()
	{
		yield return new WaitForSeconds(spawnInterval);	
		if(playerNear)
		{
			enemyCounter++;
			// Each pass re-arms itself below, so enemies keep coming every spawnInterval while the
			// player is inside the trigger. The prefab is loaded from "Soldiers/" plus the enum
			// member name, so renaming a member needs a matching resource.
			GameObject enemyObject = Instantiate(Resources.Load<GameObject>("Soldiers/" + enemyType.ToString()), transform.position, transform.rotation) as GameObject;
			enemyObject.name = enemyType.ToString();
			enemyObject.GetComponent<EnemyMovement>().enemyVisible = true;
		}
		// With enemyNumber left at 0 the spawner never destroys itself and keeps spawning for as
		// long as it is enabled.
		if(enemyNumber > 0 && enemyCounter == enemyNumber)
		{
			StopAllCoroutines();
			Destroy (gameObject);
		}
		// The next pass starts as a fresh coroutine rather than a loop, so StopAllCoroutines in
		// OnDisable halts the chain.
		StartCoroutine(SpawnEnemy());
	}
	
	/// <summary>
	/// checks whether the player enters, stays in or leaves the trigger of the spawner
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			playerNear = true;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			playerNear = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			playerNear = false;
		}
	}

	/// <summary>
	/// Member names are used as resource names and object names, so spelling here must match the
	/// prefabs in Soldiers.
	/// </summary>
	public enum EnemyType {soldier_commy, soldier_nato, soldier_thug, wildcat, drone, soldier_ursa, spider};
}
