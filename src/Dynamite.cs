/*
 * Counts a dynamite stick down and blows it up, damaging whatever is in range. Start runs
 * DynamiteCountdown on every copy except the object named exactly dynamite. The countdown ticks,
 * hides the sprite, calls InstantiateExplosion and destroys the object. InstantiateExplosion plays
 * the sound and effect, shakes the camera outside the Mobile edition, then kills enemy soldiers,
 * damages props and hurts players within fixed distances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dynamite : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// only countdown when it's not the main dynamite game object
		if (gameObject.name != "dynamite")
		{
			StartCoroutine(DynamiteCountdown());	
		}
	}

	IEnumerator DynamiteCountdown () {
		// Five ticks one second apart, then 0.1 seconds before the blast and 0.1 after it, about
		// 5.2 seconds in total.
		for (int i = 0; i < 5 ; i++)
		{
			GameObject tickSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
			tickSFX.name = gameObject.name + "_sfx_object";
			tickSFX.GetComponent<SFXObject>().OnPlaySound("tick",0.3f);
			yield return new WaitForSeconds(1f);
		}

		gameObject.GetComponent<SpriteRenderer>().enabled = false;
		yield return new WaitForSeconds(0.1f);
		InstantiateExplosion();
		yield return new WaitForSeconds(0.1f);
		Destroy(gameObject);
	}

	public void InstantiateExplosion()
	{
		GameObject sfxObject = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		sfxObject.GetComponent<SFXObject>().OnPlaySound("dynamite", 4f);
		
		// create explosion
		GameObject explosionPrefab = Resources.Load<GameObject>("bullets_explosions/" + "dynamite_explosion");
		GameObject explosionObject = Instantiate(explosionPrefab, transform.position, transform.rotation) as GameObject;
		
		// destroy nearby soldiers
		GameObject[] enemySoldiers = GameObject.FindGameObjectsWithTag("enemy_soldier");

		// exclude the mobile edition for being too slow
		if (GameObject.Find("CameraTarget") != null && GameManager.gameEdition != "Mobile") 
		{
			GameObject.Find("CameraTarget").GetComponent<CameraTarget>().OnShakeCamera(4);	
		}

		foreach ( GameObject enemySoldier in enemySoldiers)
		{
			// Enemies tagged enemy_soldier within 100 units are killed outright, with lastHit set
			// to explosive before EnemyDie runs.
			if (Vector3.Distance(transform.position, enemySoldier.transform.position) < 100)
			{
				// kill the enemy
				enemySoldier.GetComponent<EnemyMovement>().energy = 0;
				enemySoldier.GetComponent<EnemyMovement>().lastHit = "explosive";
				enemySoldier.GetComponent<EnemyMovement>().EnemyDie();

				// create shoot effect
				GameObject burningEnemyPrefab = Resources.Load<GameObject>("bullets_explosions/burning_enemy_complete");
				
				// explosion effect may not instantiate when the enemy is wounded on a wall
				if (!enemySoldier.name.Contains("wildcat")  && !enemySoldier.name.Contains("drone") && !enemySoldier.name.Contains("spider") && !enemySoldier.name.Contains("pumpkin"))
				{
					// No burning effect is spawned for enemies whose names contain wildcat, drone,
					// spider or pumpkin.
					GameObject burningEnemy = Instantiate(burningEnemyPrefab, enemySoldier.transform.position, transform.rotation) as GameObject;
				}
				
			}

		}

		// destroy nearby objects
		GameObject[] objects = GameObject.FindGameObjectsWithTag("prop");
		foreach ( GameObject obj in objects)
		{
			if (Vector3.Distance (transform.position, obj.transform.position) < 100 && obj != null)
			{
				// Props within 100 units lose 100 energy and shake unless already shaking or on
				// Mobile; DestroyCheck then decides whether they break.
				obj.GetComponent<PropLife>().energy -= 100;
				
				if (!obj.GetComponent<PropLife>().isShaking && GameManager.gameEdition != "Mobile")
				{
					obj.GetComponent<PropLife>().StartCoroutine(obj.GetComponent<PropLife>().ShakeProp());
				}
			
				obj.GetComponent<PropLife>().DestroyCheck();
			}
		}
		
		// detect player and wound/kill player
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach ( GameObject character in players)
		{
			if (Vector3.Distance(transform.position, character.transform.position) < 44 && character.GetComponent<CharacterMovement>() != null)
			{
				// Players are hit only within a smaller 44-unit radius, and damage grows with
				// difficulty: 10 at difficulty 0, 30 at 1 and 50 at 2.
				character.GetComponent<CharacterMovement>().characterEnergy -= (10 + (GameManager.difficulty * 20));
				character.GetComponent<CharacterMovement>().lastHit = "explosive";
				character.GetComponent<CharacterMovement>().OnHit();
				character.GetComponent<CharacterMovement>().OnCheckDeath();
			}
		}	
	}
}
