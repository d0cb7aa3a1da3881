/*
 * Turns a turret toward the nearest Player-tagged object and fires while that target is alive and
 * within 180 units. OnEnable starts UpdateCycle, which picks a target, reads alive from whichever
 * movement component the target carries, rotates and starts ShootBullet, then reschedules itself
 * every 0.1 seconds. in_bullet stays true through ShootBullet's shootRate wait, limiting fire to
 * one shot per interval.
 */
using UnityEngine;
using System.Collections;

public class TurretFire : MonoBehaviour {
	public bool isActive;
	public Animator myAnimator;
	public GameObject characterObject;
	public float characterDistance;
	public bool playerAlive;
	public float rotationSpeed;
	public float shootRate;
	public bool in_bullet;
	public GameObject shootPoint;

	void OnEnable(){
		InitializeTurret ();
		StartCoroutine (UpdateCycle ());
	}

	public void InitializeTurret (){
		in_bullet = false;
	}

	/// <summary>
	/// With isActive false the cycle keeps rescheduling but skips targeting.
	/// </summary>
	public IEnumerator UpdateCycle() {
		if (isActive) {
			characterDistance = OnChooseTarget ();
			if (characterObject != null && characterObject.GetComponent<CharacterMovement> () != null) {
				if (characterObject.GetComponent<CharacterMovement> ().alive){
					playerAlive = true;
				}
				else playerAlive = false;
			}
			if (characterObject != null && characterObject.GetComponent<ChopperMovement> () != null) {
				if (characterObject.GetComponent<ChopperMovement> ().alive){
					playerAlive = true;
				}
				else playerAlive = false;
			}
			if (characterObject != null && characterObject.GetComponent<JeepMovement> () != null) {
				if (characterObject.GetComponent<JeepMovement> ().alive){
					playerAlive = true;
				}
				else playerAlive = false;
			}
			if (characterObject != null && characterDistance < 180 && playerAlive) {
				GameObject theTarget = characterObject;
				Vector3 localTarget = gameObject.transform.InverseTransformPoint (theTarget.transform.position);
				// Atan2(x, y) gives the target's angle from local up; rotating by its negative
				// about Z turns up toward it, e.g. local (1,1) gives 45 and a -45 degree turn.
				float targetAngle = Mathf.Atan2 (localTarget.x, localTarget.y) * Mathf.Rad2Deg;
				float destAngle = -targetAngle;
				transform.Rotate (0.0f, 0.0f, destAngle);
				if (characterDistance < 180) {
					myAnimator.SetBool ("in_shooting", true);
					if (!in_bullet) {
						StartCoroutine (ShootBullet ());
					}
				} else {
					myAnimator.SetBool ("in_shooting", false);
				}
			}
			else myAnimator.SetBool ("in_shooting", false);
		}
		yield return new WaitForSeconds (0.1f);
		StartCoroutine (UpdateCycle ());
	}

	/// <summary>
	/// Finds the closest Player-tagged object under 264 units by keeping each one nearer than the
	/// best so far; with none in range it returns 270 and leaves characterObject as before, which
	/// the 180-unit check rejects.
	/// </summary>
	public float OnChooseTarget(){
		GameObject[] theTargets = GameObject.FindGameObjectsWithTag ("Player");
		float theDistance = 264f;
		float closestDistance = 270f;
		foreach (GameObject obj in theTargets) {
			if(Vector3.Distance(transform.position, obj.transform.position) < theDistance){
				closestDistance = Vector3.Distance(transform.position, obj.transform.position);
				characterObject = obj;
				theDistance = Vector3.Distance(transform.position, obj.transform.position);
			}
		}
		return closestDistance;
	}

	public IEnumerator ShootBullet(){
		in_bullet = true;
		// Spawns a bullet named as an enemy bullet on layer 16 with shooterId 2 and 5 damage, sent
		// along shootPoint's forward at 400 units per second, plus a cloned sfx_object for the
		// shot sound.
		GameObject gunBullet = Instantiate (Resources.Load<GameObject> ("bullets_explosions/bullet_Ak46"), shootPoint.transform.position, transform.rotation) as GameObject;
		gunBullet.layer = 16;
		gunBullet.GetComponent<BulletProperties> ().shooterId = 2;
		gunBullet.name = "enemybullet(Clone)";
		gunBullet.transform.Rotate (new Vector3 (0, 0, 90));
		gunBullet.GetComponent<SpriteRenderer> ().sortingOrder = 108;
		gunBullet.GetComponent<Rigidbody> ().velocity = shootPoint.transform.forward * 400;
		gunBullet.GetComponent<BulletProperties> ().dmgBullet = 5;
		GameObject enemyFireSFX = Instantiate (GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
		enemyFireSFX.GetComponent<SFXObject> ().OnPlaySound ("shot", 0.5f);
		yield return new WaitForSeconds (shootRate);
		in_bullet = false;
	}
}
