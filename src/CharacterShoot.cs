/*
 * Handles a character's gunfire, grenades and limited special item. Start loads grenade and
 * special counts from a MissionParameters prefab, picked by mission progress or by the multiplayer
 * level, and writes them to the HUD. Update starts ShootBullet while the mission runs, the
 * character is alive and fire is held. The inShooting flag blocks new shots until shootRate
 * passes. Each shot picks a direction through OnChooseDirection, spawns the bullet, muzzle flash
 * and sound, spends ammo and updates the HUD. ThrowBomb and SetDynamite are public entry points,
 * each spending its own counter.
 */
using System.Collections;
using UnityEngine;

public class CharacterShoot : MonoBehaviour
{
	public GameObject gunAmmo;

	public GameObject bombAmmo;

	public GameObject rpgAmmo;

	public GameObject flameAmmo;

	public GameObject dynamiteAmmo;

	public bool dynamiteEnabled;

	public CharacterMovement player;

	public CameraTarget cameraTarget;

	/// <summary>
	/// True from the start of a shot until shootRate (plus 0.1 s for Pistol and Silencer) has
	/// passed; Update starts no new shot meanwhile.
	/// </summary>
	public bool inShooting;

	/// <summary>
	/// When true, shots use directionLock instead of the character's current facing.
	/// </summary>
	public bool shootLock;

	public string directionLock;

	public string finalDirection;

	/// <summary>
	/// Axis-aligned vector of length shootForce set by OnChooseDirection; in this class it drives
	/// only the recoil push.
	/// </summary>
	public Vector3 shootingVector;

	public Vector3 shootingPosition;

	public Vector3 bombVector;

	public Vector3 bombPosition;

	public float bombForce;

	public Vector3 shootingSize;

	public float shootRate;

	public float shootForce;

	public GameObject gunfireObject;

	public int rpgAmmoQuantity;

	public int flameAmmoQuantity;

	public int bombQuantity;

	public int dynamiteQuantity;

	public int sniperQuantity;

	public int bulletDamage;

	public float bulletDispersionAmount;

	/// <summary>
	/// Drawn per shot from bulletDispersionAmount: an amount of 4 gives a range of -4 to 3.5.
	/// </summary>
	public float rndDisp;

	private string _weapon;

	private float _pitch;

	private float _duration;

	private string _shootWeapon;

	/// <summary>
	/// Resources path of the mission prefab, e.g. progress 3 gives "missions/MissionParameters3".
	/// </summary>
	public string _tmpMissionString;

	private void Start()
	{
		player = GetComponent<CharacterMovement>();
		cameraTarget = GameObject.Find("CameraTarget").GetComponent<CameraTarget>();
		shootLock = false;
		if (Application.loadedLevelName != "multiplayer")
		{
			_tmpMissionString = "missions/MissionParameters" + GameManager.progress.ToString();
		}
		else
		{
			_tmpMissionString = "missions/multiplayer";
		}
		MissionParameters missionParameters = Resources.Load<GameObject>(_tmpMissionString).GetComponent<MissionParameters>();
		bombQuantity = missionParameters.grenadeQuantity;
		dynamiteQuantity = missionParameters.specialWeaponQuantity;
		CountGrenades();
		_weapon = GetComponent<CharacterMovement>().weapon;
		if (GameObject.Find("face_placeholder" + GetComponent<CharacterMovement>().playerId) != null)
		{
			// The HUD is written only when this player's face placeholder exists in the scene; the
			// same check guards every HUD update below.
			GameObject.Find("txtSpecial" + GetComponent<CharacterMovement>().playerId).GetComponent<UnityEngine.UI.Text>().text = dynamiteQuantity.ToString();
		}
		dynamiteEnabled = true;
	}

	private void Update()
	{
		if ((GameManager.gameState == GameManager.GameState.mission) && player.alive && !inShooting && player.shootButton)
		{
			_weapon = player.weapon;
			WeaponProperties weaponProperties = player.weaponObject.GetComponent<WeaponProperties>();
			// With an empty magazine, the character's AudioSource is turned off; the coroutine
			// then checks ammo again and plays the dry click instead of firing.
			if (weaponProperties.ammoQuantity == 0)
			{
				GetComponent<AudioSource>().enabled = false;
			}
			StartCoroutine(ShootBullet());
		}
	}

	/// <summary>
	/// Turns off the AudioSource and destroys this character's per-shot sound clone, except for the
	/// RPG, whose missile sound is left to finish.
	/// </summary>
	public void OnStopShooting()
	{
		GetComponent<AudioSource>().enabled = false;
		if (GameObject.Find(gameObject.name + "_sfx_object") != null && player.weapon != "RPG")
		{
			Destroy(GameObject.Find(gameObject.name + "_sfx_object"));
		}
	}

	private IEnumerator ShootBullet()
	{
		WeaponProperties weaponProperties = player.weaponObject.GetComponent<WeaponProperties>();
		// The knife never needs ammo and is never charged for it.
		if ((weaponProperties.ammoQuantity > 0) || (player.weapon == "Knife"))
		{
			inShooting = true;
			rndDisp = Random.Range(0f - bulletDispersionAmount, bulletDispersionAmount - 0.5f);
			if (shootLock)
			{
				OnChooseDirection(directionLock);
			}
			else
			{
				OnChooseDirection(player.characterDirection);
			}
			// Spawned at the muzzle point with the weapon holder's local rotation; the velocity is
			// set along the muzzle's forward axis, not along shootingVector.
			GameObject gunBullet = Instantiate(gunAmmo, player.bulletPoint.transform.position, player.weaponHolderObject.transform.localRotation) as GameObject;
			gunBullet.GetComponent<BulletProperties>().shooterId = player.playerId;
			// Clones get a fixed name whatever the prefab is called, except the missile; the
			// knife's swing is renamed again to "stab(Clone)".
			if (gunBullet.name != "missile(Clone)")
			{
				gunBullet.name = "bullet(Clone)";
			}
			if (player.weapon == "Knife")
			{
				gunBullet.name = "stab(Clone)";
			}
			shootingSize = new Vector3(1f, 1f, 1f);
			gunBullet.GetComponent<BulletProperties>().bulletDirection = finalDirection;
			gunBullet.GetComponent<Rigidbody>().velocity = player.bulletPoint.transform.forward * shootForce;
			gunBullet.GetComponent<BulletProperties>().dmgBullet = bulletDamage;
			gunBullet.transform.localScale = shootingSize;
			GetSoundInfo();
			// Copies the scene's "sfx_object" under a per-character name so OnStopShooting can
			// find and destroy it; GetSoundInfo must run first to fill in pitch, clip and
			// duration.
			GameObject rafaleSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
			rafaleSFX.name = gameObject.name + "_sfx_object";
			rafaleSFX.GetComponent<AudioSource>().pitch = _pitch;
			rafaleSFX.GetComponent<SFXObject>().OnPlaySound(_shootWeapon, _duration);
			string _gunfireString = player.weaponObject.GetComponent<WeaponProperties>().gunfireObject.ToString();
			// The flash prefab path is built from the weapon's gunfireObject text plus "_up";
			// parenting it to the muzzle makes it follow the gun.
			GameObject _gunfire = Resources.Load("bullets_explosions/" + _gunfireString + "_up", typeof(GameObject)) as GameObject;
			gunfireObject = Instantiate(_gunfire, player.bulletPoint.transform.position, player.weaponHolderObject.transform.localRotation) as GameObject;
			gunfireObject.transform.parent = player.bulletPoint.transform;
			if (_weapon != "Knife")
			{
				weaponProperties.ammoQuantity--;
			}
			if ((player.characterState == CharacterMovement.CharacterState.normal) && !player.inMoving && _weapon != "RPG")
			{
				// Recoil is applied only when standing in the normal state and not firing the RPG.
				// Shooting right with shootForce 400 sets velocity (-5, 0, 0).
				GetComponent<Rigidbody>().velocity = -shootingVector / 80f;
			}
			if (!player.inMoving && (GameManager.gameEdition != "Mobile"))
			{
				// Camera shake is skipped on mobile and while the character moves.
				cameraTarget.OnShakeCamera(2);
			}
			if (GameObject.Find("face_placeholder" + GetComponent<CharacterMovement>().playerId) != null)
			{
				GameObject.Find("txtAmmo" + GetComponent<CharacterMovement>().playerId).GetComponent<UnityEngine.UI.Text>().text = weaponProperties.ammoQuantity.ToString();
			}
			if (_weapon == "Pistol" || _weapon == "Silencer")
			{
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(shootRate);
			inShooting = false;
		}
		else if (GameObject.Find("click_sfx_object") == null)
		{
			// Out of ammo: a click sound is made only when no "click_sfx_object" exists yet, so
			// holding fire does not stack clicks; it reuses the pitch from the last GetSoundInfo.
			GameObject clickSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
			clickSFX.name = "click_sfx_object";
			clickSFX.GetComponent<AudioSource>().pitch = _pitch;
			clickSFX.GetComponent<SFXObject>().OnPlaySound("click", 1f);
		}
	}

	/// <summary>
	/// Any string other than the four directions leaves shootingVector and finalDirection as they
	/// were; "up" is positive y.
	/// </summary>
	public void OnChooseDirection(string _direction)
	{
		if (_direction == "up")
		{
			shootingVector = new Vector3(0f, shootForce, 0f);
			finalDirection = "up";
		}
		if (_direction == "down")
		{
			shootingVector = new Vector3(0f, 0f - shootForce, 0f);
			finalDirection = "down";
		}
		if (_direction == "left")
		{
			shootingVector = new Vector3(0f - shootForce, 0f, 0f);
			finalDirection = "left";
		}
		if (_direction == "right")
		{
			shootingVector = new Vector3(shootForce, 0f, 0f);
			finalDirection = "right";
		}
	}

	/// <summary>
	/// The grenade spawns 14 units above or below, or 16 units to the side and 4 up, at fixed z
	/// 0.1. Any other facing reuses the previous bombPosition. It is pushed by an impulse of
	/// bombForce along the muzzle's forward axis.
	/// </summary>
	public void ThrowBomb()
	{
		if (bombQuantity > 0)
		{
			bombQuantity--;
			CountGrenades();
			if (GameObject.Find("face_placeholder" + GetComponent<CharacterMovement>().playerId) != null)
			{
				GameObject.Find("txtGrenade" + GetComponent<CharacterMovement>().playerId).GetComponent<UnityEngine.UI.Text>().text = bombQuantity.ToString();
			}
			if (player.characterDirection == "up")
			{
				bombPosition = new Vector3(transform.position.x, transform.position.y + 14f, 0.1f);
			}
			if (player.characterDirection == "down")
			{
				bombPosition = new Vector3(transform.position.x, transform.position.y - 14f, 0.1f);
			}
			if (player.characterDirection == "left")
			{
				bombPosition = new Vector3(transform.position.x - 16f, transform.position.y + 4f, 0.1f);
			}
			if (player.characterDirection == "right")
			{
				bombPosition = new Vector3(transform.position.x + 16f, transform.position.y + 4f, 0.1f);
			}
			GameObject gunBomb = Instantiate(bombAmmo, bombPosition, transform.rotation) as GameObject;
			gunBomb.GetComponent<HandGrenade>().thrower = "player";
			bombVector = player.bulletPoint.transform.forward;
			gunBomb.GetComponent<Rigidbody>().AddForce(bombVector * bombForce, ForceMode.Impulse);
		}
	}

	public void CountGrenades()
	{
		if (GameObject.Find("face_placeholder" + GetComponent<CharacterMovement>().playerId) != null)
		{
			GameObject.Find("txtGrenade" + GetComponent<CharacterMovement>().playerId).GetComponent<UnityEngine.UI.Text>().text = bombQuantity.ToString();
		}
	}

	/// <summary>
	/// A placement needs a remaining charge and sets dynamiteEnabled false; EnableDynamite restores
	/// it after 5 s, allowing at most one placement every 5 s.
	/// </summary>
	public void SetDynamite()
	{
		if ((dynamiteQuantity > 0) && dynamiteEnabled)
		{
			dynamiteQuantity--;
			dynamiteEnabled = false;
			Object.Instantiate(dynamiteAmmo, transform.position, transform.rotation);
			if (GameObject.Find("face_placeholder" + GetComponent<CharacterMovement>().playerId) != null)
			{
				GameObject.Find("txtSpecial" + GetComponent<CharacterMovement>().playerId).GetComponent<UnityEngine.UI.Text>().text = dynamiteQuantity.ToString();
			}
			StartCoroutine(EnableDynamite());
		}
	}

	private IEnumerator EnableDynamite()
	{
		yield return new WaitForSeconds(5f);
		dynamiteEnabled = true;
	}

	/// <summary>
	/// Sets the clip name, pitch, duration and dispersion for the current weapon. Weapons not
	/// listed, such as "Silencer", keep whatever the previous call set.
	/// </summary>
	public void GetSoundInfo()
	{
		if (player.weapon == "Uk46")
		{
			_shootWeapon = "rafale";
			_pitch = 1f;
			_duration = 0.25f;
			bulletDispersionAmount = 4f;
		}
		if (player.weapon == "N17")
		{
			_shootWeapon = "rafale";
			_pitch = 1.2f;
			_duration = 0.2f;
			bulletDispersionAmount = 2f;
		}
		if (player.weapon == "OUG")
		{
			_shootWeapon = "rafale";
			_pitch = 0.8f;
			_duration = 0.25f;
			bulletDispersionAmount = 3f;
		}
		if (player.weapon == "Pistol")
		{
			_shootWeapon = "shot";
			_pitch = 0.5f;
			_duration = 0.4f;
			bulletDispersionAmount = 2f;
		}
		if (player.weapon == "Knife")
		{
			_shootWeapon = "swoosh";
			_pitch = 1f;
			_duration = 0.2f;
			bulletDispersionAmount = 1f;
		}
		if (player.weapon == "RPG")
		{
			_shootWeapon = "missile";
			_pitch = 1f;
			_duration = 1.2f;
			bulletDispersionAmount = 1f;
		}
		if (player.weapon == "Beamer")
		{
			_shootWeapon = "laser";
			_pitch = 1f;
			_duration = 0.25f;
			bulletDispersionAmount = 1f;
		}
	}
}
