using UnityEngine;
using System.Collections;
/// <summary>
/// Creates a explosion based on the walking physics of the hand grenade - meant for the hand grenade prefab
/// </summary>
public class HandGrenade : MonoBehaviour 
{
	public string thrower;
	// Use this for initialization
	void Start () 
	{
		// The prefab named "grenade_anim" is for display only and never arms or explodes.
		if(gameObject.name!="grenade_anim")
		{
			StartCoroutine(ThrowBomb());
		}
	}
	
	/// <summary>
	/// prevents collisions from occouring immediately after the grenade is thrown. Triggers this after a certain amount of time, then triggers the explosion emitter
	/// </summary>
	IEnumerator ThrowBomb()
	{
		// The collider starts off so the grenade does not hit the thrower when it is released.
		gameObject.GetComponent<BoxCollider>().enabled = false;
		// The whistle sound is played by a copy of the scene object "sfx_object", which must exist
		// or Instantiate fails.
		GameObject whistleSFX = Instantiate(GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
		whistleSFX.GetComponent<SFXObject>().OnPlaySound("grenade_whistle", 2);
		if(GameObject.Find ("Mission")!=null)
		{
			// Without walls, the collider is enabled only after the 0.5 s delay. With walls, it is
			// enabled at once so the grenade can bounce off them. The total fuse is 1.5 s either
			// way, or 1 s when no Mission object exists.
			if(GameObject.Find ("Mission").GetComponent<Mission>().missionWallType != Mission.MissionWallType.Walls)
			{
				yield return new WaitForSeconds(0.50f);
				gameObject.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				gameObject.GetComponent<BoxCollider>().enabled = true;
				yield return new WaitForSeconds(0.50f);
			}
		}
		yield return new WaitForSeconds(1.0f);
		InstantiateExplosion();
		yield return new WaitForSeconds(0.10f); //without wait the sound is not audible due to destroy of audio source
		Destroy (gameObject);
	}

	/// <summary>
	/// Checks the distances between the explosion and all enemies, props and players once, and damages those in range
	/// </summary>
	public void InstantiateExplosion()
	{
		int count = 0;
		GameObject sfx_object = Instantiate(GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
		sfx_object.GetComponent<SFXObject>().OnPlaySound("grenade", 3);
		GameObject explosion_temp = Resources.Load<GameObject>("bullets_explosions/grenade_explosion"); //de esta manera encuentra el proyecto al incio
		GameObject explosion = Instantiate (explosion_temp, transform.position, transform.rotation) as GameObject; //esta instanciacion funciona porque la ruta ya existe
		
		GameObject[] enemies;
		
		enemies = GameObject.FindGameObjectsWithTag("enemy_soldier");

		if(GameObject.Find ("CameraTarget")!=null && GameManager.gameEdition!="Mobile")//dont shake it on mobile
		{
			GameObject.Find ("CameraTarget").GetComponent<CameraTarget>().OnShakeCamera(3);
		}

		foreach (GameObject enemy in enemies)
		{
			// Enemies take blast damage within 66 units, while props and players use a smaller 44
			// unit radius.
			if (Vector3.Distance(transform.position, enemy.transform.position) < 66f)
			{
				// A player's grenade kills any enemy except commanders outright and counts toward
				// the four-kill achievement. Other grenades, and commanders, lose only one energy
				// point.
				if(thrower == "player" && !enemy.name.Contains ("commander"))
				{
					enemy.GetComponent<EnemyMovement>().energy = 0;
					count++;
					enemy.GetComponent<EnemyMovement>().lastHit = "explosive";
					enemy.GetComponent<EnemyMovement>().EnemyDie();
					GameObject burningEnemy_temp = Resources.Load<GameObject>("bullets_explosions/burning_enemy_complete");
					// Mechanical and animal enemies, and pumpkins, leave no burning corpse. The check
					// in the other branch does not exclude spiders.
					if(!enemy.name.Contains("wildcat") && !enemy.name.Contains("drone") && !enemy.name.Contains ("spider") && !enemy.name.Contains("pumpkin"))
					{
						GameObject burningEnemy = Instantiate (burningEnemy_temp, enemy.transform.position, transform.rotation) as GameObject;
					}
				}
				else
				{
					enemy.GetComponent<EnemyMovement>().energy --;
					enemy.GetComponent<EnemyMovement>().lastHit = "explosive";
					enemy.GetComponent<EnemyMovement>().EnemyDie();
					
					if(enemy.GetComponent<EnemyMovement>().energy <= 0)
					{							
						GameObject burningEnemy_temp = Resources.Load<GameObject>("bullets_explosions/burning_enemy_complete");
						if(!enemy.name.Contains("wildcat") && !enemy.name.Contains("drone") && !enemy.name.Contains("pumpkin"))
						{
							GameObject burningEnemy = Instantiate (burningEnemy_temp, enemy.transform.position, transform.rotation) as GameObject;
						}
						
					}
				}

			}
		}

		// Only kills made by a player's grenade count; four or more in a single blast unlock the
		// achievement.
		if(count >=4)
		{
			SteamAchievements.SetAchievement("ACH_BOMBERMAN");
		}
		
		GameObject[] props;
		
		props = GameObject.FindGameObjectsWithTag("prop");
		
		foreach (GameObject prop in props)
		{
			if (Vector3.Distance(transform.position, prop.transform.position) < 44f && prop != null)  //explosion square
			{
				if(prop.GetComponent<PropLife>()!=null)
				{
					// Each blast takes 50 energy from a prop; DestroyCheck then decides whether it
					// breaks.
					prop.GetComponent<PropLife>().energy -= 50;
				}
				if(prop.GetComponent<PropLife>()!=null && !prop.GetComponent<PropLife>().isShaking && GameManager.gameEdition!="Mobile")
				{
					prop.GetComponent<PropLife>().StartCoroutine(prop.GetComponent<PropLife>().ShakeProp());
				}
				if(prop.GetComponent<PropLife>()!=null)
				{
					prop.GetComponent<PropLife>().DestroyCheck();
				}
			}
			
		}
		
		GameObject[] players;
		
		players = GameObject.FindGameObjectsWithTag("Player");
		
		foreach (GameObject player in players)
		{
			if (player.GetComponent<CharacterMovement>()!=null && Vector3.Distance(transform.position, player.transform.position) < 44f)
			{
				// Damage is 10 minus grenadeResistance, plus 20 per difficulty step. For example,
				// with resistance 3 on Hardcore (2) the player loses 7 + 40 = 47.
				player.GetComponent<CharacterMovement>().characterEnergy -= (10 - player.GetComponent<CharacterMovement>().grenadeResistance) + (20 * GameManager.difficulty);
				player.GetComponent<CharacterMovement>().lastHit = "explosive";
				player.GetComponent<CharacterMovement>().OnHit();
				player.GetComponent<CharacterMovement>().OnCheckDeath();
			}
		}
		
	}
}
