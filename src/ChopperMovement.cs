/*
 * Flies a chopper along a fixed chain of scene markers and tracks its energy under enemy fire.
 * Start loads optional prefabs from Resources, places the object at the SpawnPoint object and
 * launches FlyChopper, which tweens the transform with DOTween from point0 through point25 on
 * timed waits. OnTriggerEnter subtracts bullet damage, refreshes the energy text and bar, and
 * hands off to DestroyCheck. DestroyCheck swaps in a damaged sprite once and, at zero energy,
 * explodes the chopper and fails the mission.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChopperMovement : MonoBehaviour {

	public Vector3 flyVector;
	public int _direction;
	public bool alive;
	public int energy;
	public bool halfDamaged;
	public string damagePrefabName;
	public string propExplosionName;
	public string propAfterSprite;
	public GameObject damagePrefab;
	public GameObject destructionPrefab;
	public GameObject afterSprite;
	public bool godMode;

	/// <summary>
	/// Prefab names that are null or empty leave the matching field as set in the Inspector.
	/// </summary>
	void Start () {
		// Both prefabs come from the bullets_explosions folder, while the after-sprite path below
		// is relative to the Resources root.
		if (!string.IsNullOrEmpty(propExplosionName))
		{
			destructionPrefab = Resources.Load<GameObject>("bullets_explosions/" + propExplosionName);
		}
		if (!string.IsNullOrEmpty(damagePrefabName))
		{
		damagePrefab = Resources.Load<GameObject>("bullets_explosions/" + damagePrefabName);
		}
		if (!string.IsNullOrEmpty(propAfterSprite))
		{
		afterSprite = Resources.Load<GameObject>(propAfterSprite);
		}
		// Every marker is looked up by name with GameObject.Find, so SpawnPoint and point0 to
		// point25 must exist in the scene or these calls throw a NullReferenceException.
		transform.position = GameObject.Find("SpawnPoint").transform.position;
		StartCoroutine(FlyChopper());
	}

	

	public IEnumerator FlyChopper () {

		alive = true;
		// The opening leg tweens for 6 seconds but only 5 are waited, so the next leg starts while
		// this one still has a second to run.
		transform.DOMove (GameObject.Find("point0").transform.position, 6, false).SetEase(Ease.InOutCubic);
		yield return new WaitForSeconds(5);

		// Each outer loop runs once; the inner loops visit points 1–4, 5–8, 9–12 and 13–16, then
		// pairs 17–18 through 23–24, each leg a 4-second tween followed by a 4-second wait.
		for (int j = 0; j<1 ; j++)
		{
			for (int i = 1; i<5 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		for (int j = 0; j<1 ; j++)
		{
			for (int i = 5; i<9 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		for (int j = 0; j<1 ; j++)
		{
			for (int i = 9; i<13 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		for (int j = 0; j<1 ; j++)
		{
			for (int i = 13; i<17 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		for (int j = 0; j<1 ; j++)
		{
			for (int i = 17; i<19 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		for (int j = 0; j<1 ; j++)
		{
			for (int i = 19; i<21 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		for (int j = 0; j<1 ; j++)
		{
			for (int i = 21; i<23 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		for (int j = 0; j<1 ; j++)
		{
			for (int i = 23; i<25 ; i++)
			{
				transform.DOMove (GameObject.Find("point"+i).transform.position, 4, false).SetEase(Ease.InOutCubic);
				yield return new WaitForSeconds(4);
			}
		}

		// The last tween to point25 is not awaited, so the coroutine ends as the move starts and
		// the chopper stays there.
		transform.DOMove (GameObject.Find("point25").transform.position, 4, false).SetEase(Ease.InOutCubic);
	}

	void OnTriggerEnter(Collider other){

		if (other.gameObject.name == "enemybullet(Clone)")
		{
			int bulletDamage = other.gameObject.GetComponent<BulletProperties>().dmgBullet;
			// Each hit removes three less than the bullet's damage, so a bullet with dmgBullet 10
			// costs 7 energy.
			energy -= (bulletDamage - 3);
			GameObject damageParticle = Instantiate(damagePrefab, transform.position, transform.rotation) as GameObject;
			// Integer division: energy 250 shows 50% and gives a bar 0.08 × 250 = 20 units wide,
			// so 500 energy shows 100% and 40 units.
			GameObject.Find("txtEnergy0").GetComponent<Text>().text = Mathf.FloorToInt((energy/5)) + "%";
			GameObject.Find("energy_bar0").GetComponent<RectTransform>().sizeDelta = new Vector2(0.08f * energy, 5);
			DestroyCheck();
		}

	}

	void DestroyCheck()
	{
		// Runs once, the first time energy is between 1 and 249; the dead sprite is parented to
		// the chopper so it keeps flying with it.
		if (energy > 0 && energy < 250 && !halfDamaged)
		{
			halfDamaged = true;
			GameObject.Find("chopper_body").GetComponent<SpriteRenderer>().enabled = false;
			GameObject chopperDeadSprite = Instantiate(Resources.Load<GameObject>("chopper/chopper_dead"), transform.position, transform.rotation) as GameObject;
			chopperDeadSprite.transform.parent = gameObject.transform;
			chopperDeadSprite.transform.position = transform.position;
		}

		// alive keeps a further hit at zero energy from repeating the death; with godMode set,
		// energy keeps falling but none of this runs.
		if (energy <= 0 && alive && !godMode)
		{
			alive = false;
			GameObject sfxObject = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
			sfxObject.GetComponent<SFXObject>().OnPlaySound("grenade", 3f);

			GameObject explosionPrefab = Resources.Load<GameObject>("bullets_explosions/grenade_explosion");
			GameObject explosionObject = Instantiate(explosionPrefab, transform.position, transform.rotation) as GameObject;
		
			GameObject.Find("DeathPoint").transform.position = transform.position;
			// debrief the player
			GameObject.Find("Mission").GetComponent<Mission>().OnMissionFailed();
			// The camera is unparented before Destroy because destroying the chopper also destroys
			// its children.
			GameObject.Find("Main Camera").transform.parent = null;

			// destroy this object
			Destroy(gameObject);
		}
	}

}
