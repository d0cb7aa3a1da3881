/*
 * Drives one enemy: it patrols left and right until a target from the Mission component's target
 * list comes within a stealth-reduced range, then chases along the dominant axis, aims its weapon
 * and fires on a timer. Update does its work only while the camera trigger has marked the enemy
 * visible, the game is in mission state and playerReady has been set 0.1 s after enable.
 * OnChooseTarget fills characterObject and target, which Update, OnWeaponRotation and CrossCheck
 * then read. Bullet collisions, jeep rams and chopper triggers lower energy and always end in
 * EnemyDie, which rescales the health bar and, at zero energy, spawns effects and pickups, pays
 * money, reports objectives and destroys the object. The EnemyPatrol and EnemyShoot coroutines
 * share the inShooting flag, the Rigidbody velocity and the animator's InputX/InputY with Update.
 */
using UnityEngine;
using System.Collections;
using MELNEDOR;

public class EnemyMovement : MonoBehaviour
{
	[Header("Basic Enemy Parameters")]
	public bool enemyAlive;
	public int energy;
	/// <summary>
	/// Copied from energy in Start; EnemyDie divides by it to scale the health bar, and when it is
	/// zero the bar is left untouched.
	/// </summary>
	int startEnergy;
	public GameObject energyBar;

	/// <summary>
	/// Name of the last projectile that hit; EnemyDie checks it for the stab achievement and then
	/// clears it on every call.
	/// </summary>
	public string lastHit;
	public float enemySpeed;
	public int moneyValue;

	public Animator myAnimator;

	/// <summary>
	/// EnemyDie loads each non-None member by its exact name from "pickups/", so renaming a member
	/// changes which prefab is spawned.
	/// </summary>
	public enum AfterPickupType
	{
		None,
		Health,
		AmmoPistol,
		AmmoSilencer,
		AmmoUk46,
		AmmoN17,
		AmmoOUG,
		AmmoRPG,
		AmmoFlamethrower,
		Grenade,
		Uk46,
		N17,
		OUG,
		Pistol,
		Silencer,
		RPG,
		Flamethrower
	}

	[Header("Instantiates at Hit and Death")]
	public string bloodPrefabName;
	public GameObject bloodPrefab;
	public string deadPrefabName;
	public GameObject deadPrefab;
	public string splatterObject;
	public Vector3 bloodSplatterPosition;
	public AfterPickupType pickupPrefab;
	
	public enum EnemyState
	{
		patrol,
		attack, 
		hide_attack
	}
	[Header("Combat Parameters")]
	public EnemyState enemyState;
	public bool patrol;
	public bool attack;
	public float patrolTime;
	public float distanceX;
	public float distanceY;
	/// <summary>
	/// Each is +1 or -1, pointing from the enemy toward the chosen target on that axis.
	/// </summary>
	public float signX;
	public float signY;
	
	public int _dmgBullet;
	public GameObject characterObject;
	/// <summary>
	/// Stealth-adjusted range returned by OnChooseTarget; 0 when no target was chosen.
	/// </summary>
	public float characterDistance;
	public float attackOffset;
	public bool playerAlive;
	public bool playerReady;
	public float attackDistance;
	public float shootDistance;
	public int shotCounter;
	public bool bomber;
	public GameObject bombAmmo;
	public Vector3 bombVector;
	public Vector3 bombPosition;
	public float bombForce;
	/// <summary>
	/// InitiateEnemy turns 0 into 10; EnemyShoot throws a bomb whenever shotCounter reaches this
	/// value.
	/// </summary>
	public int bombInterval;

	[Header("Shoot Parameters")]
	public bool inShooting;
	public Vector3 shootingVector;
	public Vector3 shootingPosition;
	public float shootRate;
	public float shootForce;
	public GameObject gunfireObject;
	public string gunAmmoName;
	public GameObject gunAmmo;
	public int bulletDamage;
	/// <summary>
	/// Counts shots; at 30, EnemyShoot waits 3 seconds instead of shootRate and resets it.
	/// </summary>
	public int clipCounter; // lento (caricamento arma)

	[Header("Visibility and AI")]
	public bool enemyVisible;
	public bool onHeight;
	/// <summary>
	/// Set from the last bullet's direction; jeep and chopper hits reuse whatever value the
	/// previous bullet hit left (0 if none).
	/// </summary>
	public float zRotAngle;
	/// <summary>
	/// Offsets added to the chase velocity; CrossCheck sets each to 0, 66 or -66.
	/// </summary>
	public float correctionX;
	public float correctionY;
	public bool applyAICorrections;

	[Header("360 shooting")]
	public Vector3 target;
	public GameObject weaponHolderObject;
	public GameObject bulletPoint;
	public GameObject weaponSprite;

	[Header("References")]
	public Mission missionComponent;
	private float _prevDistance;
	private float _distance;
	private float _distanceToReturn;
	float refreshRate;

	private float timeCounter;

	/// <summary>
	/// Unity calls Start after the first OnEnable, so startEnergy records the inspector value once,
	/// and later re-enables keep it.
	/// </summary>
	void Start ()
	{
		if (GameManager.gameEdition == "Mobile")
		{
			if (gameObject.GetComponent<MapItem>() != null) gameObject.GetComponent<MapItem>().enabled = false;
		}
		startEnergy = energy;
	}	
	
	/// <summary>
	/// Unity stops coroutines when an object is deactivated, so each enable starts patrol and the
	/// ready delay afresh.
	/// </summary>
	void OnEnable ()
	{
		InitiateEnemy();
	}
	
	void InitiateEnemy ()
	{
		// The cached Mission component is needed by OnChooseTarget, EnemyShoot and EnemyDie.
		if (GameObject.Find("Mission").GetComponent<Mission>() != null)
		{
			missionComponent = GameObject.Find("Mission").GetComponent<Mission>();
		}

		// Empty names keep whatever prefab was assigned in the inspector.
		if (!string.IsNullOrEmpty(bloodPrefabName)) bloodPrefab = Resources.Load<GameObject>("bullets_explosions/"+bloodPrefabName);
		if (!string.IsNullOrEmpty(deadPrefabName)) deadPrefab = Resources.Load<GameObject>("bullets_explosions/"+deadPrefabName);
		if (!string.IsNullOrEmpty(gunAmmoName)) gunAmmo = Resources.Load<GameObject>("bullets_explosions/"+gunAmmoName);

		enemyAlive = true;
		inShooting = false;

		if (enemyState == EnemyState.patrol)
		{
			StartCoroutine(EnemyPatrol());	
		}

		// shotCounter is incremented before it is compared, so it never equals 0; the default
		// keeps bombs possible.
		if (bombInterval == 0) bombInterval = 10;
		
		StartCoroutine(PreparePlayer());
	}

	public IEnumerator PreparePlayer ()
	{
		yield return new WaitForSeconds(0.1f);
		playerReady = true;
	}
	
	/// <summary>
	/// Each frame while visible and ready: pick a target, aim, and if the target is in range and
	/// alive, steer along the axis with the larger gap and shoot.
	/// </summary>
	void Update ()
	{
		if (enemyVisible && GameManager.gameState == GameManager.GameState.mission && playerReady)
		{
			// Leaves characterObject null and characterDistance 0 when no target is closer than
			// attackDistance.
			characterDistance = OnChooseTarget();
			OnWeaponRotation();
		
			// playerAlive comes from whichever movement component the target has; if several are
			// present, the last checked (JeepMovement) wins, and with none the previous value is
			// kept.
			if (characterObject != null)
			{
				if (characterObject.GetComponent<CharacterMovement>() != null)
				{
					if (characterObject.GetComponent<CharacterMovement>().alive)
					{
						playerAlive = true;
					}
					else
					{
						playerAlive = false;
					}
				}
				if (characterObject.GetComponent<ChopperMovement>() != null)
				{
					if (characterObject.GetComponent<ChopperMovement>().alive)
					{
						playerAlive = true;
					}
					else
					{
						playerAlive = false;
					}
				}
				if (characterObject.GetComponent<JeepMovement>() != null)
				{
					if (characterObject.GetComponent<JeepMovement>().alive)
					{
						playerAlive = true;
					}
					else
					{
						playerAlive = false;
					}
				}
			}

			// characterDistance is the stealth-adjusted range of the chosen target: attack only once
			// the target is within it.
			if (characterObject != null && Vector3.Distance(transform.position, characterObject.transform.position) <= characterDistance && playerAlive)
			{
				enemyState = EnemyState.attack;

				// Update rewrites the velocity every frame while attacking, overriding what
				// EnemyPatrol set earlier in its cycle.
				gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;

				if (applyAICorrections)
				{
					CrossCheck();
				}

				enemyState = EnemyState.attack;

				shootingPosition = transform.position;

					// Positive values mean the enemy is right of or above the target.
					distanceX = transform.position.x - characterObject.transform.position.x;
					distanceY = transform.position.y - characterObject.transform.position.y;
			
				// A vertical gap at least as large as the horizontal one makes the enemy face up
				// or down. Example: distanceX 10, distanceY 80 takes this branch and faces down.
				if (Mathf.Abs(distanceX) <= Mathf.Abs(distanceY))
				{
					if (transform.position.x < characterObject.transform.position.x)
					{
						signX = 1;
					}
					else if (transform.position.x >= characterObject.transform.position.x)
					{
						signX = -1;
					}
					if (transform.position.y < characterObject.transform.position.y)
					{
						signY = 1;
					}
					else if (transform.position.y >= characterObject.transform.position.y)
					{
						signY = -1;
					}
				
					if (transform.position.y < characterObject.transform.position.y)
					{
						myAnimator.SetFloat("InputX", 0);
						myAnimator.SetFloat("InputY", 1);
					}
					else
					{
						myAnimator.SetFloat("InputX", 0);
						myAnimator.SetFloat("InputY", -1);
					}

					// Closes the small axis when it is off by more than 4, and the dominant axis
					// only while it is farther than 55, at 1.1× speed; within both limits the
					// enemy stands still.
					if (Mathf.Abs(distanceX) > 4)
					{	
						if (Mathf.Abs(distanceY) > 55)
						{
							// A correction is dropped when the combined component would exceed 66.
							// Example: enemySpeed 20, signY 1, correctionY 66 gives |22+66| = 88,
							// so it resets; with signY -1 it gives 44 and is kept.
							if (Mathf.Abs(signY*(enemySpeed*1.1f)+correctionY) > 66)
							{
								correctionY = 0;
							}
							if (Mathf.Abs(signX*enemySpeed+correctionX) > 66)
							{
								correctionX = 0;
							}
							gameObject.GetComponent<Rigidbody>().velocity = new Vector3(signX*enemySpeed+correctionX, signY*(enemySpeed*1.1f)+correctionY, 0);
						}
						else
						{
							if (Mathf.Abs(signX*enemySpeed+correctionX) > 66)
							{
								correctionX = 0;
							}
							// Here the vertical component is only correctionY, which is not
							// range-checked.
							gameObject.GetComponent<Rigidbody>().velocity = new Vector3(signX*enemySpeed+correctionX, 0+correctionY, 0);
						}
					}
					else if (Mathf.Abs(distanceY) > 55)
					{
						if (Mathf.Abs(signY*(enemySpeed*1.1f)+correctionY) > 66)
						{
							correctionY = 0;
						}
						gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0+correctionX, signY*(enemySpeed*1.1f)+correctionY, 0);
					}
					else
					{
						gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
					}

					// inShooting stays true until EnemyShoot's wait ends, so at most one shooting
					// coroutine runs at a time.
					if (Vector3.Distance(transform.position, characterObject.transform.position) < shootDistance && !inShooting)
					{
						StartCoroutine(EnemyShoot());	
					}
				}
				else
				{
					// Mirror of the vertical branch with the axes swapped: the enemy faces left or
					// right.
					if (transform.position.y < characterObject.transform.position.y)
					{
						signY = 1;
					}
					else if (transform.position.y >= characterObject.transform.position.y)
					{
						signY = -1;
					}
					if (transform.position.x < characterObject.transform.position.x)
					{
						signX = 1;
					}
					else if (transform.position.x >= characterObject.transform.position.x)
					{
						signX = -1;
					}
				
					if (transform.position.x < characterObject.transform.position.x)
					{
						myAnimator.SetFloat("InputX", 1);
						myAnimator.SetFloat("InputY", 0);
					}
					else
					{
						myAnimator.SetFloat("InputX", -1);
						myAnimator.SetFloat("InputY", 0);
					}
				
					// Same limits as above: 4 for the small axis, 55 for the dominant one, which
					// moves at 1.1× speed.
					if (Mathf.Abs(distanceY) > 4)
					{
						if (Mathf.Abs(distanceX) > 55)
						{
							if (Mathf.Abs(signX*(enemySpeed*1.1f)+correctionX) > 66)
							{
								correctionX = 0;
							}
							if (Mathf.Abs(signY*enemySpeed+correctionY) > 66)
							{
								correctionY = 0;
							}
							gameObject.GetComponent<Rigidbody>().velocity = new Vector3(signX*(enemySpeed*1.1f)+correctionX, signY*enemySpeed+correctionY, 0);
						}
						else
						{
							if (Mathf.Abs(signY*enemySpeed+correctionY) > 66)
							{
								correctionY = 0;
							}
							gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0+correctionX, signY*enemySpeed+correctionY, 0);
						}
					}
					else if (Mathf.Abs(distanceX) > 55)
					{
						if (Mathf.Abs(signX*(enemySpeed*1.1f)+correctionX) > 66)
						{
							correctionX = 0;
						}
						gameObject.GetComponent<Rigidbody>().velocity = new Vector3(signX*(enemySpeed*1.1f)+correctionX, 0+correctionY, 0);
					}
					else
					{
						gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
					}

					if (Vector3.Distance(transform.position, characterObject.transform.position) < shootDistance && !inShooting)
					{
						StartCoroutine(EnemyShoot());	
					}
				}
			}
			else
			{
				// Velocity is not reset here; it stays until EnemyPatrol next assigns one.
				enemyState = EnemyState.patrol;
			}
		}
	}
	
	/// <summary>
	/// Picks the nearest non-null target strictly within attackDistance and returns attackDistance
	/// minus that target's stealth for the mission's ambient. Example: attackDistance 200,
	/// natureStealth 50, targets at 180 and 120: the first is taken and _prevDistance becomes 180;
	/// the second is closer and wins, returning 150.
	/// </summary>
	public float OnChooseTarget ()
	{
		// Starting at attackDistance means targets at or beyond that range are never picked.
		_prevDistance = attackDistance;
		_distanceToReturn = 0;
		// Cleared first, so the result reflects only the current frame's targets.
		characterObject = null;
		foreach (GameObject obj in missionComponent._targets)
		{		
			if (obj != null && missionComponent.missionAmbient == MissionParameters.MissionAmbient.Nature)
			{
				if (obj.GetComponent<CharacterMovement>() != null)
				{
					attackOffset = attackDistance - obj.GetComponent<CharacterMovement>().natureStealth;
				}
				else
				{
					attackOffset = attackDistance;
				}
			}
			if (obj != null && missionComponent.missionAmbient == MissionParameters.MissionAmbient.Urban)
			{
				if (obj.GetComponent<CharacterMovement>() != null)
				{
					attackOffset = attackDistance - obj.GetComponent<CharacterMovement>().urbanStealth;
				}
				else
				{
					attackOffset = attackDistance;
				}
			}
			// If the ambient is neither Nature nor Urban, attackOffset keeps its value from an
			// earlier target or call.
			_distance = attackOffset;	
		    		    
			if (obj != null && Vector3.Distance(transform.position, obj.transform.position) < _prevDistance)
			{
				_distanceToReturn = _distance;
				characterObject = obj;
				target = characterObject.transform.position;
				_prevDistance = Vector3.Distance(transform.position, obj.transform.position);
			}
		}
		return _distanceToReturn;
	}

	/// <summary>
	/// Projectiles are matched by their "(Clone)" names, and each must carry BulletProperties;
	/// EnemyShoot renames its bullets to "enemybullet(Clone)" so they match too.
	/// </summary>
	void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.name == "bullet(Clone)" || other.gameObject.name == "enemybullet(Clone)" ||
			other.gameObject.name == "stab(Clone)"   || other.gameObject.name == "flame(Clone)")
		{
			lastHit = other.gameObject.name;
			string bulletDirection = other.gameObject.GetComponent<BulletProperties>().bulletDirection;
			// The splatter is placed 18 units along the bullet's travel direction, plus jitter;
			// integer Random.Range excludes its max. Example: a hit moving right at x = 100 lands
			// at x 114 to 121.
			if (bulletDirection == "right")
			{
				zRotAngle = 270.0f;
				bloodSplatterPosition = new Vector3(transform.position.x + 18 + Random.Range(-4, 4), transform.position.y + Random.Range(-2, 2), -0.05f);
			}
			if (bulletDirection == "left")
			{
				zRotAngle = 90.0f;
				bloodSplatterPosition = new Vector3(transform.position.x - 18 - Random.Range(-4, 4), transform.position.y + Random.Range(-2, 2), -0.05f);
			}
			if (bulletDirection == "up")
			{
				zRotAngle = 0.0f;
				bloodSplatterPosition = new Vector3(transform.position.x + Random.Range(-2, 2), transform.position.y + 18 + Random.Range(-4, 4), -0.05f);
			}
			if (bulletDirection == "down")
			{
				zRotAngle = 180.0f;
				bloodSplatterPosition = new Vector3(transform.position.x + Random.Range(-2, 2), transform.position.y - 18 - Random.Range(-4, 4), -0.05f);
			}
			//audio
			if (GameObject.Find(gameObject.name + "_sfx_object") == null)
			{
				GameObject sfxObject_go = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
				sfxObject_go.name = gameObject.name + "_sfx_object";
				// Names containing wildcat, drone or pumpkin use the robot sound set.
				if (!gameObject.name.Contains("wildcat") && !gameObject.name.Contains("drone") && !gameObject.name.Contains("pumpkin"))
				{
					sfxObject_go.GetComponent<SFXObject>().OnPlaySound("enemyhit", 1.5f);
				}
				else
				{
					sfxObject_go.GetComponent<SFXObject>().OnPlaySound("robot_hit", 1.5f);
				}
			}

			_dmgBullet = other.gameObject.GetComponent<BulletProperties>().dmgBullet;
			// Bullets marked with shooterId 2, set by EnemyShoot, cost only 1 energy whatever
			// their dmgBullet.
			if(other.gameObject.GetComponent<BulletProperties>().shooterId == 2) 
			{
				energy = energy - 1;
			}
			else
			{
				energy = energy - _dmgBullet;
			}
			// goreOff 0 enables blood; splatterObject is a Resources path loaded on each hit.
			if (GameManager.goreOff == 0)
			{				
				if (bloodPrefab != null)
				{
					GameObject hitPrefabClone = Instantiate(bloodPrefab, transform.position, transform.rotation) as GameObject;
					hitPrefabClone.transform.rotation = Quaternion.Euler(0, 0, zRotAngle);
				}
				
				GameObject bloodSplatterClone = Instantiate(Resources.Load<GameObject>(splatterObject), bloodSplatterPosition, transform.rotation) as GameObject;
			}
		}
		
		// A jeep ram costs 30 energy; the blood reuses the position and angle from the last bullet
		// hit.
		if (other.gameObject.name.Contains("Player") && other.gameObject.GetComponent<JeepMovement>() != null)
		{
			if (GameManager.goreOff == 0)
			{
				if (bloodPrefab != null)
				{
					GameObject hitPrefabClone = Instantiate(bloodPrefab, transform.position, transform.rotation) as GameObject;
					hitPrefabClone.transform.rotation = Quaternion.Euler(0, 0, zRotAngle);
				}

				GameObject bloodSplatterClone = Instantiate(Resources.Load<GameObject>(splatterObject), bloodSplatterPosition, transform.rotation) as GameObject;
			}

			energy = energy - 30;
		}

		// Runs after every collision, damaging or not, so the health bar is refreshed each time.
		EnemyDie();
	}

	/// <summary>
	/// Entering the camera's trigger marks the enemy visible, which lets Update run its logic;
	/// contact with a chopper player costs 30 energy.
	/// </summary>
	public void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.name == "Main Camera")
		{
			enemyVisible = true;
			if (myAnimator.gameObject.GetComponent<OrderZ>() != null) myAnimator.gameObject.GetComponent<OrderZ>().enabled = true;
		}
		
		if (other.gameObject.tag == "Player" && other.gameObject.GetComponent<ChopperMovement>() != null)
		{
			if (GameManager.goreOff == 0)
			{
				if (bloodPrefab != null)
				{
					GameObject hitPrefabClone = Instantiate(bloodPrefab, transform.position, transform.rotation) as GameObject;
					hitPrefabClone.transform.rotation = Quaternion.Euler(0, 0, zRotAngle);
				}

				GameObject bloodSplatterClone = Instantiate(Resources.Load<GameObject>(splatterObject), bloodSplatterPosition, transform.rotation) as GameObject;
			}

			energy = energy - 30;
			EnemyDie();
		}
	}

	public void OnTriggerExit (Collider other)
	{
		if (other.gameObject.name == "Main Camera")
		{
			enemyVisible = false;
			if (myAnimator.gameObject.GetComponent<OrderZ>() != null) myAnimator.gameObject.GetComponent<OrderZ>().enabled = false;
		}
	}

	/// <summary>
	/// The bar width is energy × 0.4 / startEnergy, clamped at 0. Example: startEnergy 100, energy
	/// 45 gives 0.18. The death branch runs once because enemyAlive is cleared first.
	/// </summary>
	public void EnemyDie ()
	{
		float myScale = energy * (0.4f / startEnergy);
		if (myScale < 0) myScale = 0;
		Debug.Log(startEnergy + " " + myScale) ;
		if (energyBar != null && startEnergy != 0)
			energyBar.transform.localScale = new Vector3(myScale, 0.5f, 1.0f);

		Localization localization = Resources.Load<GameObject>("localization/LocalizationContainer").GetComponent<Localization>();

		if (energy <= 0 && enemyAlive)
		{
			enemyAlive = false;			
            if (lastHit == "stab(Clone)") SteamAchievements.SetAchievement("ACH_BUTCHER");
            if (gameObject.name == "pumpkin") SteamAchievements.SetAchievement("ACH_PUMPKIN_KILLER");
			// Counts this kill in the game-wide soldier counter.
			GameManager.currentSoldierNumber++;
			
			//audio
			GameObject sfxObject_go = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
			if (!gameObject.name.Contains("wildcat") && !gameObject.name.Contains("drone") && !gameObject.name.Contains("pumpkin"))
			{
				sfxObject_go.GetComponent<SFXObject>().OnPlaySound("enemydie", 1.5f);
			}
			else
			{
				sfxObject_go.GetComponent<SFXObject>().OnPlaySound("robot_die", 1.5f);
			}
			
			if (GameManager.goreOff == 0)
			{
				GameObject deadPrefabClone = Instantiate(deadPrefab, transform.position, transform.rotation) as GameObject;
			}

			// Loads the enum name as a path, for example "pickups/AmmoRPG".
			if (pickupPrefab != AfterPickupType.None)
			{
				GameObject lifepack = Instantiate(Resources.Load("pickups/" + pickupPrefab.ToString()), transform.position, transform.rotation) as GameObject;
			}

			if (gameObject.GetComponent<GroupObjective>() != null)
			{
				gameObject.GetComponent<GroupObjective>().SendGroupObjective();
			}
			// Marks the objective slot by objectiveID before asking the mission to check
			// completion with this object's name.
			if (gameObject.GetComponent<Objective>() != null)
			{
				missionComponent.objectiveFinished[gameObject.GetComponent<Objective>().objectiveID] = true;

				missionComponent.CheckMissionCompletion(gameObject.name);
			}

			if (missionComponent != null)
			{
				// Reward is moneyValue + difficulty × 50. Example: 100 at difficulty 2 adds 200;
				// the mission total is then mirrored to GameManager.currentMoney.
				missionComponent.moneyAmount = missionComponent.moneyAmount + moneyValue + GameManager.difficulty * 50;
				GameManager.currentMoney = missionComponent.moneyAmount;
			}
			if (GameObject.Find("txtMoney") != null)
			{
				GameObject.Find("txtMoney").GetComponent<UnityEngine.UI.Text>().text =
					missionComponent.moneyAmount.ToString();
			}
			// Plain enemies show their reward as floating text only when moneyValue > 0;
			// objectives show the localized objective type and alias instead.
			if (gameObject.GetComponent<Objective>() == null)
			{
				GameObject instaText = Instantiate(Resources.Load<GameObject>("markers/InstaText"), transform.position, transform.rotation) as GameObject;
				if (moneyValue > 0)
				{
					instaText.GetComponentInChildren<UnityEngine.UI.Text>().text = (moneyValue + GameManager.difficulty * 50).ToString();
				}
			}
			else
			{
				GameObject instaText = Instantiate(Resources.Load<GameObject>("markers/InstaText"), transform.position, transform.rotation) as GameObject;
				instaText.GetComponentInChildren<UnityEngine.UI.Text>().text =
					localization.GetString(GameManager.gameLanguage, gameObject.GetComponent<Objective>().missionObjective.ToString()) + " " +
					localization.GetString(GameManager.gameLanguage, gameObject.GetComponent<Objective>().alias);
			}
			// Unity destroys the object at the end of the frame, so the lines below still run.
			Destroy(gameObject);
		}
		// Cleared on every call so a later non-stab kill cannot use an old stab.
		lastHit = string.Empty;
	}
	
	/// <summary>
	/// Casts 24-unit rays in four directions. A hit sets a ±66 correction only when the target lies
	/// on the opposite side, steering the enemy away from the obstacle and toward the target.
	/// Example: an obstacle above while the target is below gives correctionY -66.
	/// </summary>
	public void CrossCheck ()
	{
		correctionX = 0;
		correctionY = 0;
		RaycastHit hit;
		//ray up
		if (Physics.Raycast(transform.position, new Vector3(0, 1, 0), out hit, 24.0f))
		{
				if (transform.position.y > characterObject.transform.position.y)
				{
					correctionY = -66;
				}
		}
		//ray down
		if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 24.0f))
		{
				if (transform.position.y < characterObject.transform.position.y)
				{
					correctionY = 66;
				}
		}
		//ray right
		if (Physics.Raycast(transform.position, new Vector3(1, 0, 0), out hit, 24.0f))
		{
				if (transform.position.x > characterObject.transform.position.x)
				{
					correctionX = -66;
				}
		}
		//ray left
		if (Physics.Raycast(transform.position, new Vector3(-1, 0, 0), out hit, 24.0f))
		{
				if (transform.position.x < characterObject.transform.position.x)
				{
					correctionX = 66;
				}
		}
	}
	
	/// <summary>
	/// Rotates the holder by the remaining angle each frame, so its local +x converges on the
	/// target. A target at local (1,0) gives atan2 = 90 and a rotation of 0.
	/// </summary>
	public void OnWeaponRotation ()
	{
		Vector3 relativeVector = weaponHolderObject.transform.InverseTransformPoint(target);
		float angle = Mathf.Atan2(relativeVector.x, relativeVector.y) * Mathf.Rad2Deg;
		float angleInverse = -angle;

		// Tests the target's own world position, not its offset, so a target within 0.2 of the
		// world origin, including the default zero, skips aiming.
		if (new Vector2(target.x, target.y).magnitude > 0.2f)
		{
			weaponHolderObject.transform.Rotate(0, 0, angleInverse + 90);
			
			if (target.x > transform.position.x)
			{
				weaponSprite.GetComponent<SpriteRenderer>().flipY = false;
			}
			else
			{
				weaponSprite.GetComponent<SpriteRenderer>().flipY = true;
			}
		}
		
		// When facing up, the weapon is drawn one sorting order behind the body; otherwise one
		// order in front.
		if (myAnimator.GetFloat("InputY") == 1)
		{
			weaponSprite.GetComponent<SpriteRenderer>().sortingOrder = myAnimator.gameObject.GetComponent<SpriteRenderer>().sortingOrder - 1;
			weaponSprite.transform.localPosition = new Vector3(weaponSprite.transform.localPosition.x, weaponSprite.transform.localPosition.y, -0.05f);
		}
		else
		{
			weaponSprite.GetComponent<SpriteRenderer>().sortingOrder = myAnimator.gameObject.GetComponent<SpriteRenderer>().sortingOrder + 1;
			weaponSprite.transform.localPosition = new Vector3(weaponSprite.transform.localPosition.x, weaponSprite.transform.localPosition.y, -0.1f);
		}
	}

	/// <summary>
	/// Nudges the enemy 1 unit left for 0.1 s, then back.
	/// </summary>
	IEnumerator ShakeEnemy ()
	{
		transform.position = new Vector3(transform.position.x - 1.0f, transform.position.y, transform.position.z);
		yield return new WaitForSeconds(0.1f);
		transform.position = new Vector3(transform.position.x + 1.0f, transform.position.y, transform.position.z);
	}

	/// <summary>
	/// Loops forever by restarting itself. In patrol it walks left, then right, at speed 22 for
	/// patrolTime each; otherwise it checks again every 0.75 s. The state is checked only at the
	/// start of each cycle.
	/// </summary>
	IEnumerator EnemyPatrol ()
	{
		if (enemyState == EnemyState.patrol)
		{
			if (gunfireObject != null)
			{
				gunfireObject.GetComponent<SpriteRenderer>().enabled = false;
			}
			// Clearing inShooting lets the next attack fire at once.
			inShooting = false;
			myAnimator.SetFloat("InputX", -1);
			myAnimator.SetFloat("InputY", 0);
			transform.GetComponent<Rigidbody>().velocity = new Vector3(-22, 0, 0);
			weaponHolderObject.transform.rotation = Quaternion.Euler(0, 0, 180);
			weaponSprite.GetComponent<SpriteRenderer>().flipY = true;
			
			yield return new WaitForSeconds(patrolTime);
		
			myAnimator.SetFloat("InputX", 1);
			myAnimator.SetFloat("InputY", 0);
			transform.GetComponent<Rigidbody>().velocity = new Vector3(22, 0, 0);
			weaponHolderObject.transform.rotation = Quaternion.Euler(0, 0, 0);
			weaponSprite.GetComponent<SpriteRenderer>().flipY = false;
			
			yield return new WaitForSeconds(patrolTime);
		}
		else
		{
		    yield return new WaitForSeconds(0.75f);
		}
		
		StartCoroutine(EnemyPatrol());
	}
	
	/// <summary>
	/// A shootRate of 0 disables firing: the coroutine ends at once and inShooting stays false.
	/// </summary>
	IEnumerator EnemyShoot ()
	{		
		if (shootRate != 0)
		{
			inShooting = true;
			clipCounter++;
			
			GameObject gunBullet = Instantiate(gunAmmo, bulletPoint.transform.position, transform.rotation) as GameObject;
			// shooterId 2 and the name make other enemies treat this bullet as enemy fire costing
			// 1 energy.
			gunBullet.GetComponent<BulletProperties>().shooterId = 2;
			gunBullet.name = "enemybullet(Clone)";

			gunBullet.GetComponent<Rigidbody>().velocity = bulletPoint.transform.forward * shootForce;
			gunBullet.GetComponent<BulletProperties>().dmgBullet = bulletDamage;

			// Standard muzzle flash for most enemies, Wildcat_up for wildcat, drone and spider,
			// and none for pumpkin; the flash is parented to bulletPoint.
			if (!gameObject.name.Contains("wildcat") && !gameObject.name.Contains("drone") && !gameObject.name.Contains("spider") && !gameObject.name.Contains("pumpkin"))
			{
				string gunfirePath = "bullets_explosions/Standard_up";
				GameObject _gunfire = Resources.Load<GameObject>(gunfirePath);
				gunfireObject = Instantiate(_gunfire, bulletPoint.transform.position, weaponHolderObject.transform.localRotation) as GameObject;
				gunfireObject.transform.parent = bulletPoint.transform;
			}
			else
			{
				if (!gameObject.name.Contains("pumpkin"))
				{
					string gunfirePath = "bullets_explosions/Wildcat_up";
					GameObject _gunfire = Resources.Load<GameObject>(gunfirePath);
					gunfireObject = Instantiate(_gunfire, bulletPoint.transform.position, weaponHolderObject.transform.localRotation) as GameObject;
					gunfireObject.transform.parent = bulletPoint.transform;
				}
			}
			
			// With the default interval of 10, every tenth shot also throws a bomb.
			shotCounter++;
			if (shotCounter == bombInterval)
			{
				ThrowBomb();
				shotCounter = 0;
			}

			GameObject enemyFireSFX = Instantiate(missionComponent.sfxObject, transform.position, transform.rotation) as GameObject;
			enemyFireSFX.GetComponent<SFXObject>().OnPlaySound("shot", 0.5f);
			if (clipCounter == 30)
			{
				yield return new WaitForSeconds(3);
				clipCounter = 0;
			}
			else yield return new WaitForSeconds(shootRate);
			inShooting = false;
		}
	}

	/// <summary>
	/// Only bombers throw: the grenade launches along bulletPoint's forward axis at bombForce and
	/// is tagged with the "soldier" thrower.
	/// </summary>
	public void ThrowBomb ()
	{
		if (bomber)
		{
			bombPosition = bulletPoint.transform.position;
			
			GameObject bombClone = Instantiate(bombAmmo, bombPosition, transform.rotation) as GameObject;
			bombClone.GetComponent<HandGrenade>().thrower = "soldier";
			
			bombVector = bulletPoint.transform.forward;
			
			bombClone.GetComponent<Rigidbody>().velocity = bombVector * bombForce;
		}
	}
}
