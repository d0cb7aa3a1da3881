/*
 * Polls once per second for any object tagged Player within spawnDistance and sets the Animator's
 * player_near flag. Each pass clears the flag first and then sets it again if a player is close.
 * Both Start and OnEnable start this loop, and each pass starts the next one.
 */
using UnityEngine;
using System.Collections;

public class SpiderSpawner : MonoBehaviour
{
	public enum EnemyType
	{
		soldier_commy,
		soldier_nato,
		soldier_thug,
		wildcat,
		drone,
		soldier_ursa,
		spider
	}

	public EnemyType enemyType;
	public int spawnDistance;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(CheckForPlayer());
	}

	void OnEnable ()
	{
		StartCoroutine(CheckForPlayer());
	}


	public IEnumerator CheckForPlayer()
	{
		bool playerNear = false;

		gameObject.GetComponent<Animator>().SetBool("player_near", false);

		GameObject[] _players = GameObject.FindGameObjectsWithTag ("Player");

		if (_players.Length > 0) 
		{
			foreach (GameObject player in _players) 
			{
				if (Vector3.Distance (player.transform.position, gameObject.transform.position) < spawnDistance) 
				{
					playerNear = true;
					gameObject.GetComponent<Animator> ().SetBool ("player_near", true);
				}
			}
		}

		yield return new WaitForSeconds (1);

		StartCoroutine(CheckForPlayer());
	}

	/// <summary>
	/// Loads the prefab under Soldiers/ named after the enum value, so enum names must match prefab
	/// names. The spawned enemy is renamed to drop "(Clone)" and marked visible.
	/// </summary>
	public void SpawnEnemy()
	{

		GameObject _enemy = Instantiate(Resources.Load<GameObject> ("Soldiers/" + enemyType.ToString()), this.transform.position, this.transform.rotation) as GameObject;

		_enemy.name = enemyType.ToString ();
		_enemy.GetComponent<EnemyMovement> ().enemyVisible = true;

	}

}
