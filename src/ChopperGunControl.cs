/*
 * Drives a player-controlled helicopter gun that turns with the stick and fires bullets and
 * grenades. Desktop input comes through Rewired and mobile input through ETCInput. Update hides
 * the sprites while this player's slot in GameManager.playerCharacter is unassigned. Otherwise it
 * waits for Rewired, binds the Rewired player once to the device recorded at character select,
 * reads input, and locks the cursor while a mission runs. ShootBullet limits fire through
 * in_bullet, and the grenade count comes from the MissionParameters prefab for the current
 * progress.
 */
using System;
using System.Collections;
using Rewired;
using UnityEngine;

public class ChopperGunControl : MonoBehaviour
{
	[Header("Basic Parameters")]
	public int playerId;

	private Player player;

	/// <summary>
	/// Not serialized, so it starts false and Initialize binds the controllers on the first ready
	/// frame.
	/// </summary>
	[NonSerialized]
	private bool initialized;

	public Controller myController;

	public bool keyboardOnly;

	public Animator myAnimator;

	public SpriteRenderer mySprite;

	public float zAngle;

	public GameObject shootPoint;

	public GameObject gunfireAnim;

	/// <summary>
	/// True while a shot's 0.1 s cooldown runs; GetInput starts no new ShootBullet until it clears.
	/// </summary>
	public bool in_bullet;

	/// <summary>
	/// When false, GetInput returns at once, so the gun neither turns nor fires.
	/// </summary>
	public bool chopperAlive = true;

	public int bombQuantity;

	[Header("Axes Exposed")]
	public float axisMoveX;

	public float axisMoveY;

	public float axisLookX;

	public float axisLookY;

	public float axisRawMoveX;

	public float axisRawMoveY;

	public float axisRawLookX;

	public float axisRawLookY;

	private void Start()
	{
		if (GameManager.playerCharacter[playerId].characterAssigned)
		{
			InitializeChopper();
		}
	}

	private void Update()
	{
		// Checked every frame, so the gun stays hidden for as long as the slot is unassigned.
		if (!GameManager.playerCharacter[playerId].characterAssigned)
		{
			mySprite.enabled = false;
			GetComponent<SpriteRenderer>().enabled = false;
			return;
		}
		if (!ReInput.isReady)
		{
			return;
		}
		if (!initialized)
		{
			Initialize();
		}
		GetInput();
		ProcessInput();
		if (GameManager.gameState == GameManager.GameState.mission)
		{
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
		else
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}
	}

	public void GetInput()
	{
		if (!chopperAlive)
		{
			return;
		}
		// Both branches use the same action names, so the look and move axes read the same input.
		string lookHorizontalAction = "Move Horizontal";
		string lookVerticalAction = "Move Vertical";
		if (keyboardOnly)
		{
			lookHorizontalAction = "Move Horizontal";
			lookVerticalAction = "Move Vertical";
		}
		if (GameManager.gameEdition != "Mobile")
		{
			axisLookX = player.GetAxis(lookHorizontalAction);
			axisLookY = player.GetAxis(lookVerticalAction);
			axisRawLookX = player.GetAxisRaw(lookHorizontalAction);
			axisRawLookY = player.GetAxisRaw(lookVerticalAction);
			axisMoveX = player.GetAxis("Move Horizontal");
			axisMoveY = player.GetAxis("Move Vertical");
			axisRawMoveX = player.GetAxisRaw("Move Horizontal");
			axisRawMoveY = player.GetAxisRaw("Move Vertical");
		}
		if (GameManager.gameEdition == "Mobile")
		{
			axisLookX = ETCInput.GetAxis(lookHorizontalAction);
			axisLookY = ETCInput.GetAxis(lookVerticalAction);
			axisRawLookX = ETCInput.GetAxis(lookHorizontalAction);
			axisRawLookY = ETCInput.GetAxis(lookVerticalAction);
			axisMoveX = ETCInput.GetAxis("Move Horizontal");
			axisMoveY = ETCInput.GetAxis("Move Vertical");
			axisRawMoveX = ETCInput.GetAxis("Move Horizontal");
			axisRawMoveY = ETCInput.GetAxis("Move Vertical");
		}
		// Converts the horizontal axis to degrees (57.29578 is 180/π). An x of 0 gives 90 and
		// rotation 0; -0.5 gives 120 and rotation -30; 1 gives 0, which is outside 25–165, so the
		// last rotation is kept. Only x is used, so up and down give the same angle.
		zAngle = Mathf.Acos(axisLookX) * 57.29578f;
		if (zAngle > 25f && zAngle < 165f)
		{
			transform.rotation = Quaternion.Euler(0f, 0f, 90f - zAngle);
		}
		if (GameManager.gameEdition == "Steam")
		{
			if (player.GetButtonDown("Fire"))
			{
				myAnimator.SetBool("in_shooting", true);
				gunfireAnim.GetComponent<SpriteRenderer>().enabled = true;
			}
			// While Fire is held, a new shot starts whenever the cooldown has cleared; this button
			// branch runs only on the "Steam" edition.
			if (player.GetButton("Fire") && !in_bullet)
			{
				StartCoroutine(ShootBullet());
			}
			if (player.GetButtonUp("Fire"))
			{
				myAnimator.SetBool("in_shooting", false);
				gunfireAnim.GetComponent<SpriteRenderer>().enabled = false;
			}
			if (player.GetButtonDown("Throw Bomb"))
			{
				ThrowBomb();
			}
			// Objectives are shown only during a mission when the Mission object's
			// missionInscribed is false.
			if (player.GetButtonDown("Objectives") && GameManager.gameState == GameManager.GameState.mission && !GameObject.Find("Mission").GetComponent<Mission>().missionInscribed)
			{
				StartCoroutine(GameObject.Find("Mission").GetComponent<Mission>().DisplayMissionObjectives());
			}
		}
		if (!(GameManager.gameEdition == "Mobile"))
		{
			return;
		}
		// On mobile, tilting the stick past 0.75 of its range both turns the gun and fires it.
		float magnitude = new Vector2(axisRawLookX, axisRawLookY).magnitude;
		if (Mathf.Abs(magnitude) > 0.75f)
		{
			myAnimator.SetBool("in_shooting", true);
			gunfireAnim.GetComponent<SpriteRenderer>().enabled = true;
			if (!in_bullet)
			{
				StartCoroutine(ShootBullet());
			}
		}
		else
		{
			myAnimator.SetBool("in_shooting", false);
			gunfireAnim.GetComponent<SpriteRenderer>().enabled = false;
		}
		if (ETCInput.GetButtonDown("Throw Bomb"))
		{
			ThrowBomb();
		}
		if (ETCInput.GetButtonDown("Objectives") && GameManager.gameState == GameManager.GameState.mission && !GameObject.Find("Mission").GetComponent<Mission>().missionInscribed)
		{
			StartCoroutine(GameObject.Find("Mission").GetComponent<Mission>().DisplayMissionObjectives());
		}
	}

	public void ProcessInput()
	{
	}

	private void Initialize()
	{
		player = ReInput.players.GetPlayer(playerId);
		initialized = true;
		// For a keyboard player, joystick maps are cleared. For a joystick player, keyboard and
		// mouse maps are removed and the joystick is fetched by the id recorded at character
		// select. Any other type leaves myController as it was.
		if (GameManager.playerCharacter[playerId].characterControllerType == "Keyboard")
		{
			player.controllers.RemoveController(ControllerType.Joystick, playerId);
			player.controllers.maps.ClearMaps(ControllerType.Joystick, true);
			myController = ReInput.controllers.Keyboard;
			keyboardOnly = true;
		}
		if (GameManager.playerCharacter[playerId].characterControllerType == "Joystick")
		{
			player.controllers.RemoveController(ControllerType.Keyboard, playerId);
			player.controllers.RemoveController(ControllerType.Mouse, playerId);
			player.controllers.maps.ClearMaps(ControllerType.Keyboard, true);
			player.controllers.maps.ClearMaps(ControllerType.Mouse, true);
			player.controllers.maps.RemoveMap(ControllerType.Keyboard, GameManager.playerCharacter[playerId].characterControllerID, playerId);
			player.controllers.maps.RemoveMap(ControllerType.Mouse, GameManager.playerCharacter[playerId].characterControllerID, playerId);
			myController = ReInput.controllers.GetJoystick(GameManager.playerCharacter[playerId].characterControllerID);
			keyboardOnly = false;
		}
		// removeFromOtherPlayers makes the device belong only to this Rewired player.
		player.controllers.AddController(myController, removeFromOtherPlayers: true);
	}

	/// <summary>
	/// Called from Start only when the slot is already assigned. It loads the sprite
	/// "chopper/&lt;name&gt;_chopper" and the avatar, and takes the grenade count from the current
	/// progress's mission prefab.
	/// </summary>
	public void InitializeChopper()
	{
		chopperAlive = true;
		myAnimator = gameObject.GetComponent<Animator>();
		string characterName = GameManager.playerCharacter[playerId].characterName;
		mySprite.sprite = Resources.Load("chopper/" + characterName + "_chopper", typeof(Sprite)) as Sprite;
		GameObject missionParametersPrefab = Resources.Load("missions/MissionParameters" + GameManager.progress, typeof(GameObject)) as GameObject;
		bombQuantity = missionParametersPrefab.GetComponent<MissionParameters>().grenadeQuantity;
		CountGrenades();
		if (GameObject.Find("face_placeholder" + playerId) != null)
		{
			GameObject.Find("face_placeholder_avatar" + playerId).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load("avatars/" + characterName, typeof(Sprite)) as Sprite;
		}
	}

	public IEnumerator ShootBullet()
	{
		in_bullet = true;
		// Each bullet is turned 90° on z, drawn at sorting order 108, moved at 400 along the shoot
		// point's forward axis and deals 20 damage.
		GameObject gunBullet = Instantiate(Resources.Load("bullets_explosions/bullet_N17", typeof(GameObject)) as GameObject, shootPoint.transform.position, transform.rotation) as GameObject;
		gunBullet.GetComponent<BulletProperties>().shooterId = playerId;
		gunBullet.transform.Rotate(new Vector3(0f, 0f, 90f));
		gunBullet.name = "bullet(Clone)";
		gunBullet.GetComponent<SpriteRenderer>().sortingOrder = 108;
		gunBullet.GetComponent<Rigidbody>().velocity = shootPoint.transform.forward * 400f;
		gunBullet.GetComponent<BulletProperties>().dmgBullet = 20;
		GameObject shotSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		shotSFX.GetComponent<SFXObject>().OnPlaySound("shot", 0.5f);
		yield return new WaitForSeconds(0.1f);
		in_bullet = false;
	}

	public void ThrowBomb()
	{
		if (bombQuantity > 0)
		{
			bombQuantity--;
			CountGrenades();
			GameObject bombPrefab = Resources.Load("bullets_explosions/grenade_anim", typeof(GameObject)) as GameObject;
			GameObject bombClone = Instantiate(bombPrefab, shootPoint.transform.position, bombPrefab.transform.rotation) as GameObject;
			// The grenade is thrown along the shoot point's forward axis at speed 88, spawned with
			// the prefab's own rotation.
			bombClone.GetComponent<Rigidbody>().velocity = shootPoint.transform.forward * 88f;
		}
	}

	public void CountGrenades()
	{
		if (GameObject.Find("face_placeholder" + playerId) != null)
		{
			GameObject.Find("txtGrenade" + playerId).GetComponent<UnityEngine.UI.Text>().text = bombQuantity.ToString();
		}
	}
}
