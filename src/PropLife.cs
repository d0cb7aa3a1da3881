/*
 * Gives a destructible prop hit points that bullets, stabs and flames reduce on collision. Each
 * hit can spawn a damage effect and shakes the prop, and then DestroyCheck decides the damage
 * stage. Below half its starting energy the prop gets a fire effect and an optional damage sprite,
 * once. At zero or below it disables its colliders, updates mission objectives and money, spawns
 * its explosion, sound, ruin and floating text, and destroys itself 0.2 s later. Prefabs named by
 * strings are loaded from Resources in Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PropLife : MonoBehaviour
{
	public int energy;
	public int halfEnergy;
	public int moneyValue;
	public bool halfDamaged;
	public string damagePrefabName;
	public string propExplosionName;
    public string propAfterSprite;
    public string propAfterRuin;

    public GameObject damagePrefab;
	public GameObject destructionPrefab;
	public GameObject damageSprite;
    public GameObject afterSprite;
    public GameObject afterRuin;

    public int _dmgBullet;
	public bool isShaking;
	bool isDestroyed;

	public string fireType;
	
	void Start () 
	{

		// Unity serializes empty strings rather than null, so an empty name keeps the prefab set
		// in the Inspector.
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
            // Unlike the other names, this path is used as given, without the bullets_explosions
            // folder prefix.
            afterSprite = Resources.Load<GameObject>(propAfterSprite);
        }

        if (!string.IsNullOrEmpty(propAfterRuin))
        {
            afterRuin = Resources.Load<GameObject>("bullets_explosions/" + propAfterRuin);
        }

        // The integer division runs before rounding, so energy 7 gives 7 / 2 = 3.
        halfEnergy = Mathf.RoundToInt(energy / 2);

        if (GameManager.gameEdition == "Mobile")
        {
            if (gameObject.GetComponent<MELNEDOR.MapItem>() != null)
            {
                // On the Mobile edition the MapItem component, if any, is disabled.
                gameObject.GetComponent<MELNEDOR.MapItem>().enabled = false;
            }
        }

        // An empty fireType falls back to the "fire" prefab in bullets_explosions.
        if (fireType == string.Empty) 
		{
			fireType = "fire";
		}

	}

	void OnCollisionEnter(Collision other)
	{
		GameObject bullet = other.gameObject;
		// Matches objects by their instance name. Unity appends "(Clone)" to instantiated prefabs,
		// so renamed projectiles do no damage. The hitting object must carry a BulletProperties
		// component.
		if (bullet.name == "bullet(Clone)" || bullet.name == "enemybullet(Clone)" || bullet.name == "stab(Clone)" || bullet.name == "flame(Clone)")
		{
			_dmgBullet = other.gameObject.GetComponent<BulletProperties>().dmgBullet;
			energy = energy - _dmgBullet;
			if (damagePrefab != null) 
			{
				GameObject _damage = Instantiate(damagePrefab, transform.position, transform.rotation) as GameObject;
			}
			// The isShaking flag keeps overlapping hits within the 0.1 s window from stacking
			// punch tweens.
			if (!isShaking) 
			{
				StartCoroutine(ShakeProp());
			}

			DestroyCheck ();
		}
	}

	public IEnumerator ShakeProp()
	{
		isShaking = true;
		if (gameObject != null) 
		{
			transform.DOPunchPosition(new Vector3(1f, 1f, 0f), 0.3f, 3, 1f);
		}
		yield return new WaitForSeconds(0.1f);
		isShaking = false;
	}

	public void DestroyCheck ()
	{
		Localization _localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization> ();

		//Prop are slightly damaged
		if (energy < halfEnergy && halfDamaged == false) 
		{
			GameObject _slightFire = Resources.Load<GameObject>("bullets_explosions/" + fireType);
			GameObject _fire = Instantiate (_slightFire, transform.position + new Vector3 (0f, -10f, -0.2f), transform.rotation) as GameObject;
			if (damageSprite != null) 
			{
				GameObject _spriteDamage = Instantiate (damageSprite, transform.position + new Vector3 (0f, 0f, -0.15f), transform.rotation) as GameObject;
				_spriteDamage.transform.parent = gameObject.transform;
			}
			halfDamaged = true;
		}

		//Prop are completely destroyed
		if (energy <= 0 && !isDestroyed) 
		{
			// The flag stops further hits from running destruction again during the 0.2 s before
			// Destroy; untagging and disabling colliders keeps explosions and bullets off it.
			isDestroyed = true;
			gameObject.tag = "Untagged";

			if (gameObject.GetComponent<BoxCollider>() != null)
			{
				gameObject.GetComponent<BoxCollider>().enabled = false;
			}

			if (gameObject.GetComponent<SphereCollider>() != null)
			{
				gameObject.GetComponent<SphereCollider>().enabled = false;
			}

			StopAllCoroutines ();

			// Counts every destroyed prop, whether or not it is an objective.
			GameManager.currentObjectsNumber++;

			if (gameObject.GetComponent<Objective>() != null) 
			{
				GameObject.Find ("Mission").GetComponent<Mission> ().objectiveFinished [gameObject.GetComponent<Objective> ().objectiveID] = true;
				GameObject.Find ("Mission").GetComponent<Mission> ().CheckMissionCompletion (gameObject.name);
			} 

			if (gameObject.GetComponent<GroupObjective>() != null)
			{
				gameObject.GetComponent<GroupObjective> ().SendGroupObjective ();
			}

			if (destructionPrefab != null) 
			{
				GameObject _boom = Instantiate (destructionPrefab, transform.position, transform.rotation) as GameObject;
				GameObject _sfx = Instantiate (GameObject.Find ("sfx_object"), this.transform.position, this.transform.rotation) as GameObject;
				_sfx.GetComponent<SFXObject> ().OnPlaySound ("grenade", 3f);
			}

			if (GameObject.Find ("Mission") != null) 
			{
				// Adds moneyValue plus 50 per difficulty level. For example, moneyValue 100 at
				// difficulty 2 adds 200. The result is mirrored into GameManager.currentMoney.
				GameObject.Find ("Mission").GetComponent<Mission> ().moneyAmount += moneyValue + GameManager.difficulty * 50;
				GameManager.currentMoney = GameObject.Find ("Mission").GetComponent<Mission> ().moneyAmount;
			}

			if (GameObject.Find ("txtMoney") != null) 
			{
				GameObject.Find ("txtMoney").GetComponent<Text> ().text = 
					GameObject.Find ("Mission").GetComponent<Mission> ().moneyAmount.ToString ();
			}

            if (afterSprite != null)
            {
                GameObject _afterSprite = Instantiate(afterSprite, transform.position, transform.rotation) as GameObject;
            }

            if (afterRuin != null)
            {
                GameObject _afterRuin = Instantiate(afterRuin, transform.position, transform.rotation) as GameObject;
            }

            // Non-objective props show the same money bonus, but only when moneyValue is positive.
            // Objectives instead show localized objective and alias text and hide their sprite.
            if (gameObject.GetComponent<Objective> () == null) 
			{
				GameObject _textFloating = Instantiate(Resources.Load<GameObject>("markers/InstaText"), transform.position, transform.rotation) as GameObject;

				if (moneyValue > 0)
				{
					_textFloating.GetComponentInChildren<Text>().text = (moneyValue + GameManager.difficulty * 50).ToString();
				}

			} else {

				GameObject _textFloating = Instantiate(Resources.Load<GameObject>("markers/InstaText"), transform.position, transform.rotation) as GameObject;
				_textFloating.GetComponentInChildren<Text>().text = 
					_localization.GetString(GameManager.gameLanguage, gameObject.GetComponent<Objective>().missionObjective.ToString()) + " " + 
					_localization.GetString(GameManager.gameLanguage, gameObject.GetComponent<Objective>().alias);

				if (gameObject.GetComponentInChildren<SpriteRenderer>() != null) 
				{
					gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
				}
			}

			// The 0.2 s delay lets the floating text and sound spawn before the prop disappears.
			Destroy (gameObject, 0.2f);
		}
	}
}
