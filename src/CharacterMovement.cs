/*
 * Drives one player-controlled character. On start it places the character at the spawn point,
 * creates the chosen body prefab, loads the mission's weapon unlocks and ammo, and equips the
 * starting weapon. Each frame, Update binds the Rewired player once, GetInput reads axes and
 * buttons into the public axis fields and the facing, and ProcessInput turns them into weapon aim,
 * animator parameters and a Rigidbody velocity that depends on characterState. Hits from bullets
 * and stabs lower energy, refresh the HUD and may kill the character, which can fail the mission.
 * HUD objects are found by name with playerId appended.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class CharacterMovement : MonoBehaviour
{		
	/// <summary>
	/// characterState picks the movement rule in ProcessInput. SpawnCharacter sets it from the
	/// mission type, and Start reads it afterwards to show the skis or the boat object.
	/// </summary>
	[Header ("Basic parameters")]	
	public CharacterState characterState;
	
	public enum CharacterState
	{
		normal,	
		onplane,
		inchopper,
		onboat,	
		onskis
	}						
	/// <summary>
	/// alive gates all input and movement. OnCheckDeath clears it, so the death sequence runs only
	/// once.
	/// </summary>
	public bool alive;		
	/// <summary>
	/// With godMode set, energy can still reach zero, but OnCheckDeath never kills the character.
	/// </summary>
	public bool godMode;	
	/// <summary>
	/// Name of the last object that damaged the character. OnCheckDeath reads it to decide the
	/// achievement and then clears it.
	/// </summary>
	public string lastHit;	
	public GameObject playerDeadPrefab;
	public bool inMoving;
	/// <summary>
	/// One of "left", "right", "up" or "down", taken from the dominant look axis or mouse offset.
	/// "up" also draws the weapon behind the body.
	/// </summary>
	public string characterDirection;
	public string previousCharacterDirection;
	/// <summary>
	/// Velocity components from the clamped raw move input scaled by 100 + speedParameter, written
	/// each frame by ProcessInput.
	/// </summary>
	public float xMovement;
	public float yMovement;
	/// <summary>
	/// Energy shown in the HUD with a percent sign. Start does not set it. OnCollisionEnter lowers
	/// it and OnHit keeps it from going below zero.
	/// </summary>
	public int characterEnergy;

	/// <summary>
	/// Set each frame in GetInput: true while Fire is held (Steam edition) or while the look stick
	/// is pushed past 0.75 (Mobile edition). It also hides the knife sprite.
	/// </summary>
	public bool shootButton;

	/// <summary>
	/// Name of the equipped weapon. It is compared as a string against WeaponProperties.weaponName
	/// and used to build sprite and icon paths.
	/// </summary>
	public string weapon;
	public string character;
	public primaryWeapon selectedWeapon;    
	public primaryCharacter selectedCharacter;
	public GameObject bloodPrefab;
	public ParticleSystem footstepParticle;
	public float percent;
	public enum primaryCharacter
	{
		sean,
		emma,
		sean_clothed,
		emma_military
    }	

	public enum primaryWeapon
	{
		Knife,
		Pistol,
		Silencer,
		Uk46,
		N17,
		OUG,
		RPG,
		Flamethrower
    }	

	/// <summary>
	/// Smoothed axes from GetAxis. The raw versions below drive velocity and the animator's InputX
	/// and InputY.
	/// </summary>
	[Header ("Axes Exposed")]
	public float axisMoveX;
	public float axisMoveY;
	public float axisLookX;
	public float axisLookY;
	
	public float axisRawMoveX;
	public float axisRawMoveY;
	public float axisRawLookX;
	public float axisRawLookY;


	/// <summary>
	/// Start copies unlock state and ammo into these slots by index from the mission's weaponItem
	/// array. That array must therefore have at least as many entries as this one.
	/// </summary>
	[Header ("Weaponry")]	
	public GameObject[] weaponInventory;
	public int numberOfWeapons;
	/// <summary>
	/// Slot of the equipped weapon. ChangeWeapon reads the slot from here, not from the name it is
	/// given, so this must be set before calling it.
	/// </summary>
	public int weaponIndex;
	public GameObject weaponSprite;

	public GameObject skisObject;
	public GameObject boatObject;
	public GameObject characterObject;
    public Animator myAnimator;
    public GameObject weaponObject;


	[Header ("Controls")]	
	public int playerId = 0; // The Rewired player id of this character
	private Rewired.Player player; // The Rewired Player
	/// <summary>
	/// Not serialized, so each instance starts unbound and Update calls Initialize on its first
	/// frame once Rewired is ready.
	/// </summary>
	[System.NonSerialized]
	private bool initialized;

	public CharacterShoot shootPlayer;
	public Controller myController;
	public bool keyboardOnly;
	/// <summary>
	/// World point the weapon holder turns toward, rebuilt each frame in OnWeaponRotation.
	/// </summary>
	public Vector3 target;
	public GameObject weaponHolderObject;
	public GameObject bulletPoint;
	public GameObject crosshairObject;
	public GameObject knifeSprite;
	public Mission missionComponent;

	[Header ("Performance parameters")]	
	public int speedParameter;
	public int stealthParamererNature;
	public int stealthParamererUrban;
	public int bulletResistance;
	public int grenadeResistance;
	
	public int natureStealth;
	public int urbanStealth;

	void Start ()
	{
		// Mission must be found before SpawnCharacter, which reads its missionType to set
		// characterState.
		if (GameObject.Find ("Mission") != null && GameObject.Find ("Mission").GetComponent<Mission> () != null) {
			missionComponent = GameObject.Find ("Mission").GetComponent<Mission> ();
		}
		alive = true;
		// When an object tagged "cut" exists, spawning is skipped, and position and characterState
		// keep their prior values.
		if (GameObject.FindGameObjectWithTag ("cut") == null) {
			SpawnCharacter ();	
		}

		characterDirection = "right";
		// The body prefab is chosen by the character name in GameManager. Each branch loads it
		// from Resources/characters, parents it here and raises it by 3.6 or 5.4 units. A name
		// that matches no branch leaves characterObject as it was.
		character = GameManager.playerCharacter [playerId].characterName;
		if (character == "sean_uniform") {
			selectedCharacter = primaryCharacter.sean;
			GameObject characterObjectPrefab = Resources.Load<GameObject> ("characters/sean_uniform");	
			characterObject = Instantiate (characterObjectPrefab, transform.position, transform.rotation)  as GameObject;
			characterObject.transform.parent = gameObject.transform;
			characterObject.name = "sean_uniform";
			characterObject.transform.localPosition = new Vector3 (0, 3.6f, -0.08f);
		}

		if (character == "sean_suit") {
			selectedCharacter = primaryCharacter.sean_clothed;
			GameObject characterObjectPrefab = Resources.Load<GameObject> ("characters/sean_suit");	
			characterObject = Instantiate (characterObjectPrefab, transform.position, transform.rotation)  as GameObject;
			characterObject.transform.parent = gameObject.transform;
			characterObject.name = "sean_suit";
			characterObject.transform.localPosition = new Vector3 (0, 3.6f, -0.08f);
		}

		if (character == "emma_suit") {
			selectedCharacter = primaryCharacter.emma;
			GameObject characterObjectPrefab = Resources.Load<GameObject> ("characters/emma_suit");	
			characterObject = Instantiate (characterObjectPrefab, transform.position, transform.rotation)  as GameObject;
			characterObject.transform.parent = gameObject.transform;
			characterObject.name = "emma_suit";	
			characterObject.transform.localPosition = new Vector3 (0, 5.4f, -0.08f);
		}

		if (character == "emma_uniform") {
			selectedCharacter = primaryCharacter.emma_military;
			GameObject characterObjectPrefab = Resources.Load<GameObject> ("characters/emma_uniform");	
			characterObject = Instantiate (characterObjectPrefab, transform.position, transform.rotation)  as GameObject;
			characterObject.transform.parent = gameObject.transform;
			characterObject.name = "emma_uniform";	
			characterObject.transform.localPosition = new Vector3 (0f, 5.4f, -0.08f);
		}

		// characterState must already have been set by SpawnCharacter for the matching vehicle
		// object to appear.
		if (characterState == CharacterState.onskis) {
			skisObject.SetActive (true);
		}		

		if (characterState == CharacterState.onboat) {
			boatObject.SetActive (true);
		}

		speedParameter = GameManager.playerCharacter [playerId].speedParameter;
		bulletResistance = GameManager.playerCharacter [playerId].bulletResistance;
		grenadeResistance = GameManager.playerCharacter [playerId].grenadeResistance;
		natureStealth = GameManager.playerCharacter [playerId].natureStealth;
		urbanStealth = GameManager.playerCharacter [playerId].urbanStealth;
		
		// The animator comes from the instantiated body, so this must follow the prefab branches.
		myAnimator = characterObject.GetComponent<Animator> ();

		numberOfWeapons = weaponInventory.Length;

		// The parameters prefab is named by GameManager.progress; for example, progress 3 loads
		// missions/MissionParameters3.
		GameObject missionParametersPrefab = Resources.Load<GameObject> ("missions/MissionParameters" + GameManager.progress);	
		MissionParameters thisMissionParameters = missionParametersPrefab.GetComponent<MissionParameters> ();
		weapon = thisMissionParameters.startingWeapon.ToString ();

		// If several slots carry the starting weapon's name, weaponIndex ends on the last of them.
		for (int i = 0; i < weaponInventory.Length; i++) {
			weaponInventory [i].GetComponent<WeaponProperties> ().weaponUnlocked = thisMissionParameters.weaponItem [i].wUnlocked;
			weaponInventory [i].GetComponent<WeaponProperties> ().ammoQuantity = thisMissionParameters.weaponItem [i].wAmmoQuantity;
			if (weaponInventory [i].GetComponent<WeaponProperties> ().weaponName == weapon) {
				weaponIndex = i;
			}
		}		

		// ChangeWeapon takes its weapon object from weaponIndex, so the loop above must run first.
		ChangeWeapon (weapon);

		// The HUD is updated only if face_placeholder with this playerId exists; the energy text
		// and avatar use the same suffix.
		if (GameObject.Find ("face_placeholder" + playerId) != null) {
			GameObject.Find ("txtEnergy" + playerId).GetComponent<Text> ().text = characterEnergy.ToString () + "%";
			GameObject.Find ("face_placeholder_avatar" + playerId).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("avatars/" + character);
		}	



		//direction
		myAnimator.SetFloat ("LastX", 0);
		// The animator starts facing down (0, -1).
		myAnimator.SetFloat ("LastY", -1);
	}


	/// <summary>
	/// Binds the Rewired player for playerId and keeps only the controller type chosen in
	/// GameManager. Keyboard removes joysticks and their maps. Joystick removes keyboard and mouse
	/// and takes the joystick at characterControllerID. Mobile takes custom controller 0.
	/// initialized is set before any of this, so Update does not call it again.
	/// </summary>
	void Initialize ()
	{
		// Get the Rewired Player object for this player.
		player = ReInput.players.GetPlayer (playerId);
		initialized = true;

		if (GameManager.playerCharacter [playerId].characterControllerType == "Keyboard") {
			player.controllers.RemoveController (ControllerType.Joystick, playerId);
			player.controllers.maps.ClearMaps (ControllerType.Joystick, true);
			myController = ReInput.controllers.Keyboard;
			// keyboardOnly makes GetInput and OnWeaponRotation aim with the mouse cursor.
			keyboardOnly = true;
		}

		if (GameManager.playerCharacter [playerId].characterControllerType == "Joystick") {
			player.controllers.RemoveController (ControllerType.Keyboard, playerId);
			player.controllers.RemoveController (ControllerType.Mouse, playerId);
			player.controllers.maps.ClearMaps (ControllerType.Keyboard, true);
			player.controllers.maps.ClearMaps (ControllerType.Mouse, true);

			player.controllers.maps.RemoveMap (ControllerType.Keyboard, GameManager.playerCharacter [playerId].characterControllerID, playerId);
			player.controllers.maps.RemoveMap (ControllerType.Mouse, GameManager.playerCharacter [playerId].characterControllerID, playerId);
			myController = ReInput.controllers.GetJoystick (GameManager.playerCharacter [playerId].characterControllerID);
			keyboardOnly = false;
		}

		if (GameManager.playerCharacter [playerId].characterControllerType == "Mobile") {
			myController = ReInput.controllers.GetCustomController (0);
			keyboardOnly = false;
		}
		player.controllers.AddController (myController, true);
	
	}


	void Awake ()
	{
		// Cached here, before Start, so the input handlers can call ThrowBomb and SetDynamite.
		shootPlayer = gameObject.GetComponent<CharacterShoot> ();
	}

	/// <summary>
	/// Only in single or coop mode: places the character 11 units left of SpawnPoint for player 0
	/// and 11 units right for any other player, at z -0.1. It then sets characterState from the
	/// mission type when a Mission is known.
	/// </summary>
	public void SpawnCharacter ()
	{

		if (GameManager.gameMode == GameManager.GameMode.single || GameManager.gameMode == GameManager.GameMode.coop) {

			float excessSpawn = 0;

			if (playerId == 0) {
				excessSpawn = -11;
			} else {
				excessSpawn = 11;
			}

			gameObject.transform.position = new Vector3 (GameObject.Find ("SpawnPoint").transform.position.x + excessSpawn, GameObject.Find ("SpawnPoint").transform.position.y, -0.1f);

			if (missionComponent != null) {
				if (missionComponent.missionType == Mission.MissionType.plane) {
					// On a plane mission the character is parented to mfi_plane_active so it is
					// carried along with it.
					gameObject.transform.parent = GameObject.Find ("mfi_plane_active").transform;
					characterState = CharacterState.onplane;
				}

				if (missionComponent.missionType == Mission.MissionType.ski) {
					characterState = CharacterState.onskis;
				}

				if (missionComponent.missionType == Mission.MissionType.boat) {
					characterState = CharacterState.onboat;
				}
			}

		}


	}

	void Update ()
	{
		// Nothing runs until Rewired is ready. Input is read before it is applied, so ProcessInput
		// always sees this frame's axes.
		if (!ReInput.isReady)
			return;

		if (!initialized)
			Initialize ();

		GetInput ();
		ProcessInput ();

		// The cursor is hidden only during a mission; both branches leave it unlocked.
		if (GameManager.gameState == GameManager.GameState.mission) {
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.None;
		} else {
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

	}

	public void GetInput ()
	{
		

		// Nothing is read when dead or outside the mission state, so the axis fields keep their
		// last values.
		if (alive && GameManager.gameState == GameManager.GameState.mission) {
						
			
			string horizontalLookAxisAction = "Look Horizontal";
			string verticalLookAxisAction = "Look Vertical";

			float extraCrosshairDistance=0;
			if (GameManager.gameEdition != "Mobile") {

					// On non-mobile editions, TwoStick aims with the look axes, while OneStick
					// aims with the move axes, so walking also turns the character.
					if (GameManager.controlsEdition == "TwoStick") {
						axisLookX = player.GetAxis (horizontalLookAxisAction);
						axisLookY = player.GetAxis (verticalLookAxisAction);
						axisRawLookX = player.GetAxisRaw (horizontalLookAxisAction);
						axisRawLookY = player.GetAxisRaw (verticalLookAxisAction);
					}

					if (GameManager.controlsEdition == "OneStick") {
						axisLookX = player.GetAxis ("Move Horizontal");
						axisLookY = player.GetAxis ("Move Vertical");
						axisRawLookX = player.GetAxisRaw ("Move Horizontal");
						axisRawLookY = player.GetAxisRaw ("Move Vertical");
					}		

					axisMoveX = player.GetAxis ("Move Horizontal");
					axisMoveY = player.GetAxis ("Move Vertical");

					axisRawMoveX = player.GetAxisRaw ("Move Horizontal");
					axisRawMoveY = player.GetAxisRaw ("Move Vertical");

			}

			if(GameManager.gameEdition=="Mobile")
			{
				// ETCInput gives one value per axis, so on mobile the raw fields equal the
				// smoothed ones.
				axisLookX = ETCInput.GetAxis (horizontalLookAxisAction);
				axisLookY = ETCInput.GetAxis (verticalLookAxisAction);
				axisRawLookX = ETCInput.GetAxis (horizontalLookAxisAction);
				axisRawLookY = ETCInput.GetAxis (verticalLookAxisAction);

				axisMoveX = ETCInput.GetAxis ("Move Horizontal");
				axisMoveY = ETCInput.GetAxis ("Move Vertical");

				axisRawMoveX = ETCInput.GetAxis ("Move Horizontal");
				axisRawMoveY = ETCInput.GetAxis ("Move Vertical");
			}
				

			// In keyboard mode the crosshair is detached from the character every frame so it can
			// be placed at the mouse in world space.
			if (keyboardOnly == true) {
				crosshairObject.transform.parent = null;
				crosshairObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("weapon_sprites/crosshair_mouse");
				extraCrosshairDistance = 7;
			}

			if (keyboardOnly) {
					if (GameManager.controlsEdition == "TwoStick") {		
						// Facing follows the larger of the mouse's horizontal and vertical offsets
						// from the character. A cursor 5 left and 2 up gives "left"; equal offsets
						// change nothing.
						Vector3 mousePos = Camera.main.GetComponent<Camera> ().ScreenToWorldPoint (Input.mousePosition);
						crosshairObject.transform.position = new Vector3 (mousePos.x, mousePos.y, -0.5f);

						if (mousePos.x < transform.position.x) {
							if (Mathf.Abs (mousePos.x - transform.position.x) > Mathf.Abs (mousePos.y - transform.position.y)) {
								characterDirection = "left";
								myAnimator.SetFloat ("LastX", -1);
								myAnimator.SetFloat ("LastY", 0);
							}
						}

						if (mousePos.x > transform.position.x) {
							if (Mathf.Abs (mousePos.x - transform.position.x) > Mathf.Abs (mousePos.y - transform.position.y)) {
								characterDirection = "right";
								myAnimator.SetFloat ("LastX", 1);
								myAnimator.SetFloat ("LastY", 0);
							}
						}

						if (mousePos.y > transform.position.y) {
							if (Mathf.Abs (mousePos.x - transform.position.x) < Mathf.Abs (mousePos.y - transform.position.y)) {
								characterDirection = "up";
								myAnimator.SetFloat ("LastX", 0);
								myAnimator.SetFloat ("LastY", 1);
							}
						}

						if (mousePos.y < transform.position.y) {
							if (Mathf.Abs (mousePos.x - transform.position.x) < Mathf.Abs (mousePos.y - transform.position.y)) {
								characterDirection = "down";
								myAnimator.SetFloat ("LastX", 0);
								myAnimator.SetFloat ("LastY", -1);
							}
						}
					}

					if (GameManager.controlsEdition == "OneStick") {
							// With len at 0, any nonzero dominant look axis sets the facing; a tie
							// between the axes keeps the previous direction.
							float len = 0; 	

						if (axisLookX < -len && Mathf.Abs (axisLookX) > Mathf.Abs (axisLookY)) {
								characterDirection = "left";
								myAnimator.SetFloat ("LastX", -1);
								myAnimator.SetFloat ("LastY", 0);
							}

						if (axisLookX > len && Mathf.Abs (axisLookX) > Mathf.Abs (axisLookY)) {
								characterDirection = "right";
								myAnimator.SetFloat ("LastX", 1);
								myAnimator.SetFloat ("LastY", 0);
							}

						if (axisLookY > len && Mathf.Abs (axisLookX) < Mathf.Abs (axisLookY)) {
								characterDirection = "up";
								myAnimator.SetFloat ("LastX", 0);
								myAnimator.SetFloat ("LastY", 1);
							}

						if (axisLookY < -len && Mathf.Abs (axisLookX) < Mathf.Abs (axisLookY)) {
								characterDirection = "down";
								myAnimator.SetFloat ("LastX", 0);
								myAnimator.SetFloat ("LastY", -1);
							}
						}
				} else {
						// extraCrosshairDistance is raised only in keyboard mode, so in this
						// branch it is 0 and works like len above.
						if (axisLookX < -extraCrosshairDistance && Mathf.Abs (axisLookX) > Mathf.Abs (axisLookY)) {
						characterDirection = "left";
						myAnimator.SetFloat ("LastX", -1);
						myAnimator.SetFloat ("LastY", 0);
					}

						if (axisLookX > extraCrosshairDistance && Mathf.Abs (axisLookX) > Mathf.Abs (axisLookY)) {
						characterDirection = "right";
						myAnimator.SetFloat ("LastX", 1);
						myAnimator.SetFloat ("LastY", 0);
					}

						if (axisLookY > extraCrosshairDistance && Mathf.Abs (axisLookX) < Mathf.Abs (axisLookY)) {
						characterDirection = "up";
						myAnimator.SetFloat ("LastX", 0);
						myAnimator.SetFloat ("LastY", 1);
					}

						if (axisLookY < -extraCrosshairDistance && Mathf.Abs (axisLookX) < Mathf.Abs (axisLookY)) {
						characterDirection = "down";
						myAnimator.SetFloat ("LastX", 0);
						myAnimator.SetFloat ("LastY", -1);
					}
				}
			
			
			// Buttons are read only for the Steam and Mobile editions; in any other edition
			// shootButton keeps its last value.
			if (GameManager.gameEdition == "Steam") {
				if (player.GetButton ("Fire")) {
					shootButton = true;
				} else {
					shootButton = false;
				}
			
				if (player.GetButtonDown ("Throw Bomb")) {
					shootPlayer.ThrowBomb ();
				}
				
				if (player.GetButtonDown ("Change Weapon")) {
					OnCycleWeapons ("forward");
				}
				
				// The negative side of the same Change Weapon action cycles backward.
				if (player.GetNegativeButtonDown ("Change Weapon")) {
					OnCycleWeapons ("backward");
				}
				
				if (player.GetButtonDown ("Set Special")) {
					shootPlayer.SetDynamite ();
				}
				
				// Objectives are shown only while missionInscribed is false.
				if (player.GetButtonDown ("Objectives") && GameManager.gameState == GameManager.GameState.mission && !missionComponent.missionInscribed) {
					StartCoroutine (missionComponent.DisplayMissionObjectives ());
				}
			}

			if (GameManager.gameEdition == "Mobile") {
				// On mobile, firing is tied to aiming. A look stick at (0.6, 0.6) has magnitude
				// 0.85 and fires; one at (0.5, 0.5), magnitude 0.71, does not.
				float magnitude=new Vector2(axisRawLookX,axisRawLookY).magnitude;
				if (Mathf.Abs (magnitude)>0.75f) {
					shootButton = true;
				} else {
					shootButton = false;
				}

				if (ETCInput.GetButtonDown ("Throw Bomb")) {
					shootPlayer.ThrowBomb ();
				}

				if (ETCInput.GetButtonDown ("Change Weapon")) {
					OnCycleWeapons ("forward");
				}

				if (ETCInput.GetButtonDown ("Set Special")) {
					shootPlayer.SetDynamite ();
				}

				// Unlike the Steam branch, this looks up the Mission by name on each press.
				if (ETCInput.GetButtonDown ("Objectives") && GameManager.gameState == GameManager.GameState.mission && !GameObject.Find ("Mission").GetComponent<Mission> ().missionInscribed) {
					StartCoroutine (GameObject.Find ("Mission").GetComponent<Mission> ().DisplayMissionObjectives ());
				}
			}
		
		}
	}

    public void ProcessInput()
    {
        // The movement rule below depends on characterState; no branch handles the in-chopper
        // state.
        if (alive && GameManager.gameState == GameManager.GameState.mission)
        {
            OnWeaponRotation();

            // Raw input is clamped to length 1 so diagonals are not faster, then scaled. With
            // speedParameter 20, input (1, 1) becomes (84.9, 84.9).
            Vector3 mov = Vector3.ClampMagnitude(new Vector3(axisRawMoveX, axisRawMoveY, 0), 1) * (100 + speedParameter);
            OnLockMovementDirection(characterDirection);
            xMovement = mov.x;
            yMovement = mov.y;

            // Moving is judged from the smoothed axes while velocity uses the raw ones. On skis or
            // a boat the walk animation is never switched on.
            if (axisMoveX != 0 || axisMoveY != 0)
            {
                inMoving = true;
                if (characterState != CharacterState.onskis && characterState != CharacterState.onboat)
                {
                    myAnimator.SetBool("in_moving", true);
                }

                if (!footstepParticle.isPlaying)
                {
                    footstepParticle.Play();
                }
            }
            else
            {
                if (axisMoveX == 0 && axisMoveY == 0)
                {
                    inMoving = false;
                }
                footstepParticle.Stop();
                myAnimator.SetBool("in_moving", false);
            }

            if (characterState == CharacterState.onplane)
            {
                // On a plane, mass is forced to 1 and velocity is the plane's plus the input, so
                // standing still keeps pace with the plane.
                gameObject.GetComponent<Rigidbody>().mass = 1;

                if (inMoving)
                {
                    transform.GetComponent<Rigidbody>().velocity = GameObject.Find("mfi_plane_active").GetComponent<Rigidbody>().velocity + new Vector3(xMovement, yMovement, 0);
                }
                else
                {
                    // While idle and shooting, velocity is left as it is rather than reset.
                    if (!shootPlayer.inShooting)
                    {
                        transform.GetComponent<Rigidbody>().velocity = Vector3.zero + GameObject.Find("mfi_plane_active").GetComponent<Rigidbody>().velocity;
                    }
                }
            }

            if (characterState == CharacterState.normal)
            {
                if (inMoving)
                {
                    transform.GetComponent<Rigidbody>().velocity = new Vector3(xMovement, yMovement, 0);
                }
                else
                {
                    if (!shootPlayer.inShooting)
                    {
                        transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    }
                }
            }

            // The boat moves like walking; its heading is turned in OnWeaponRotation.
            if (characterState == CharacterState.onboat)
            {
                if (inMoving)
                {
                    transform.GetComponent<Rigidbody>().velocity = new Vector3(xMovement, yMovement, 0);
                }
                else
                {
                    if (!shootPlayer.inShooting)
                    {
                        transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    }
                }
            }

            // On skis, velocity changes only while there is input. Input is shifted 60 down and
            // clamped so the skier always descends at 25 to 80 and drifts at most 45 sideways.
            // yMovement 84.9 gives 24.9, clamped to -25; yMovement -84.9 gives -144.9, clamped to
            // -80.
            if (characterState == CharacterState.onskis && inMoving == true)
            {
                float newY = yMovement - 60;
                float newX = xMovement;

                if (newY < -80)
                {
                    newY = -80;
                }

                if (newY > -25)
                {
                    newY = -25;
                }

                if (newX > 45)
                {
                    newX = 45;
                }

                if (newX < -45)
                {
                    newX = -45;
                }

                transform.GetComponent<Rigidbody>().velocity = new Vector3(newX, newY, 0);
            }

        }
    }

    /// <summary>
    /// Builds the aim target, either the mouse point or the holder's position offset by the look
    /// axes, then turns the weapon holder toward it and sets the weapon and knife drawing order.
    /// </summary>
    public void OnWeaponRotation()
	{	
			if (keyboardOnly) {
				Vector3 mousePos =Camera.main.GetComponent<Camera> ().ScreenToWorldPoint (Input.mousePosition);

				if (GameManager.controlsEdition == "TwoStick") {
					target = new Vector3 (mousePos.x, mousePos.y, 0);
				}
				if (GameManager.controlsEdition == "OneStick") {
					target = new Vector3 (weaponHolderObject.transform.position.x + axisLookX, weaponHolderObject.transform.position.y + axisLookY, 0f);
				}
			} else {
			target=new Vector3(weaponHolderObject.transform.position.x+axisLookX,weaponHolderObject.transform.position.y+axisLookY,0f);
		}

		// Atan2(x, y) measures the target clockwise from the holder's local up axis, and turning
		// by 90 minus that angle brings local x onto it. A target straight to the local right
		// gives 90 and no turn; one straight up gives 0 and a 90 degree turn.
		Vector3 localTarget = weaponHolderObject.transform.InverseTransformPoint(target);
		float angle = Mathf.Atan2(localTarget.x, localTarget.y) * Mathf.Rad2Deg;
		float angleInverse=-angle;

		// Aim changes only when the look axes exceed 0.2, so a released stick keeps the last aim.
		// Skis and boat are turned by the same amount.
		if (new Vector2 (axisLookX, axisLookY).magnitude > 0.2f) {
			weaponHolderObject.transform.Rotate (0, 0, angleInverse + 90);

			if (characterState == CharacterState.onskis) {
				skisObject.transform.Rotate (0, 0, angleInverse + 90);
			}

			if (characterState == CharacterState.onboat) {
				boatObject.transform.Rotate (0, 0, angleInverse + 90);
			}

			// The weapon sprite is flipped vertically when aiming left so it does not appear
			// upside down.
			if (keyboardOnly == false) {
				if (axisLookX > 0) {
					weaponSprite.GetComponent<SpriteRenderer> ().flipY = false;
				} else {
					weaponSprite.GetComponent<SpriteRenderer> ().flipY = true;
				}
			} else {
				if (GameManager.controlsEdition == "TwoStick") {
					Vector3 mousePos = Camera.main.GetComponent<Camera> ().ScreenToWorldPoint (Input.mousePosition);

					if (mousePos.x > transform.position.x) {
						weaponSprite.GetComponent<SpriteRenderer> ().flipY = false;
					} else {
						weaponSprite.GetComponent<SpriteRenderer> ().flipY = true;
					}
				}

				if (GameManager.controlsEdition == "OneStick") {
					if (axisLookX > 0) {
						weaponSprite.GetComponent<SpriteRenderer> ().flipY = false;
					} else {
						weaponSprite.GetComponent<SpriteRenderer> ().flipY = true;
					}
				}

			}
		
		}

		// Facing up draws the weapon and knife one sorting step behind the body at z -0.05; any
		// other facing draws them one step in front at z -0.1. The knife copies its x and y from
		// the weapon sprite.
		if (characterDirection == "up") {
			weaponSprite.GetComponent<SpriteRenderer>().sortingOrder = characterObject.GetComponent<SpriteRenderer>().sortingOrder - 1;	
			weaponSprite.transform.localPosition = new Vector3(weaponSprite.transform.localPosition.x,weaponSprite.transform.localPosition.y,-0.05f);		

			knifeSprite.GetComponent<SpriteRenderer>().sortingOrder = characterObject.GetComponent<SpriteRenderer>().sortingOrder - 1;	
			knifeSprite.transform.localPosition = new Vector3(weaponSprite.transform.localPosition.x,weaponSprite.transform.localPosition.y,-0.05f);		

		} else {
			weaponSprite.GetComponent<SpriteRenderer>().sortingOrder = characterObject.GetComponent<SpriteRenderer>().sortingOrder + 1;	
			weaponSprite.transform.localPosition = new Vector3(weaponSprite.transform.localPosition.x,weaponSprite.transform.localPosition.y,-0.1f);		

			knifeSprite.GetComponent<SpriteRenderer>().sortingOrder = characterObject.GetComponent<SpriteRenderer>().sortingOrder + 1;	
			knifeSprite.transform.localPosition = new Vector3(weaponSprite.transform.localPosition.x,weaponSprite.transform.localPosition.y,-0.1f);		
		}	

		// The knife sprite shows only with the Knife equipped and fire released.
		if (weapon == "Knife") {
			if (shootButton == false) {
				knifeSprite.GetComponent<SpriteRenderer> ().enabled = true;
			} else {
				knifeSprite.GetComponent<SpriteRenderer> ().enabled = false;
			}
		} else {
			knifeSprite.GetComponent<SpriteRenderer> ().enabled = false;
		}

	}
	
	/// <summary>
	/// Feeds the raw look axes to the animator's InputX and InputY each frame.
	/// </summary>
	public void OnLockMovementDirection(string _characterDirection)
	{		
		myAnimator.SetFloat ("InputX", axisRawLookX);
		myAnimator.SetFloat ("InputY", axisRawLookY);
	}
	
	/// <summary>
	/// Steps weaponIndex with wraparound, for example from the last of 8 slots forward to 0. It
	/// recurses in the same direction past locked slots until it equips an unlocked one. Any other
	/// direction string does nothing.
	/// </summary>
	public void OnCycleWeapons(string _direction)
	{

		if (_direction == "forward") {
			weaponIndex++;
			
			if (weaponIndex > numberOfWeapons - 1) {
				weaponIndex = 0;
			}
			
			if (weaponInventory [weaponIndex].GetComponent<WeaponProperties> ().weaponUnlocked) {
				ChangeWeapon (weaponInventory [weaponIndex].GetComponent<WeaponProperties> ().weaponName.ToString ());
			} else {
				OnCycleWeapons (_direction);
			}
		}

		if (_direction == "backward") {
			weaponIndex--;
			
			if (weaponIndex < 0) {
				weaponIndex = numberOfWeapons - 1;
			}
			
			if (weaponInventory [weaponIndex].GetComponent<WeaponProperties> ().weaponUnlocked) {
				ChangeWeapon (weaponInventory [weaponIndex].GetComponent<WeaponProperties> ().weaponName.ToString ());
			} else {
				OnCycleWeapons (_direction);
			}
		}
		
	}
	
	/// <summary>
	/// Equips the slot at weaponIndex. The name picks the side sprite and HUD icon. Fire rate,
	/// force, damage, dispersion, audio pitch and the ammo prefab from bullets_explosions are
	/// copied from that slot's WeaponProperties.
	/// </summary>
	public void ChangeWeapon(string _weapon)
	{
		weaponSprite.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("weapon_sprites/" + _weapon + "_side");
		weapon = _weapon;		
		weaponObject = weaponInventory[weaponIndex];
		gameObject.GetComponent<CharacterShoot> ().shootRate = weaponObject.GetComponent<WeaponProperties> ().shootRate;
		gameObject.GetComponent<CharacterShoot> ().shootForce = weaponObject.GetComponent<WeaponProperties> ().shootForce;
		gameObject.GetComponent<CharacterShoot> ().bulletDamage = weaponObject.GetComponent<WeaponProperties> ().bulletDamage;
		gameObject.GetComponent<AudioSource> ().pitch = weaponObject.GetComponent<WeaponProperties> ().pitch;
		gameObject.GetComponent<CharacterShoot> ().bulletDispersionAmount = weaponObject.GetComponent<WeaponProperties> ().bulletDispersionAmount;

		string weaponAmmoName=weaponObject.GetComponent<WeaponProperties> ().weaponAmmo.ToString();

		gameObject.GetComponent<CharacterShoot> ().gunAmmo = 
			Resources.Load<GameObject> ("bullets_explosions/" + weaponAmmoName);

		// Removes the sound object named after this GameObject with "_sfx_object" appended.
		Destroy (GameObject.Find (gameObject.name + "_sfx_object"));

		if (GameObject.Find ("face_placeholder" + playerId) != null) {
			GameObject.Find ("weapon_icon" + playerId).GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("gui/icon_" + weapon);
			GameObject.Find ("weapon_icon" + playerId).GetComponent<Image> ().SetNativeSize();
			GameObject.Find ("txtAmmo" + playerId).GetComponent<Text> ().text = weaponObject.GetComponent<WeaponProperties> ().ammoQuantity.ToString ();
		}

	}
	

	void OnCollisionEnter (Collision other)
	{
		// Enemy bullets always count. Player bullets and stabs count only when their shooterId is
		// another player. Energy falls by damage plus GameManager.difficulty, less
		// bulletResistance: 100 - (10 + 2) + 3 = 91.
		if (other.gameObject.name == "enemybullet(Clone)" || (other.gameObject.name == "bullet(Clone)" && other.gameObject.GetComponent<BulletProperties> ().shooterId != playerId) || (other.gameObject.name == "stab(Clone)" && other.gameObject.GetComponent<BulletProperties> ().shooterId != playerId)) {
			characterEnergy = characterEnergy - (other.gameObject.GetComponent<BulletProperties> ().dmgBullet+GameManager.difficulty )+ bulletResistance;
			lastHit = other.gameObject.name;
			OnHit ();
		}

		// On skis, touching any prop drops energy to zero.
		if (characterState == CharacterState.onskis) {
			if (other.gameObject.tag == "prop") {	
				characterEnergy = 0;
			}
		}

		// Death is checked after every collision, not only after damaging ones.
		OnCheckDeath ();
	}
	
	/// <summary>
	/// Shows blood when gore is on, plays at most one hit sound, clamps energy at zero and
	/// refreshes the HUD.
	/// </summary>
	public void OnHit ()
	{
		if (GameManager.goreOff == 0) {
			GameObject characterBloodObject = Instantiate (bloodPrefab, transform.position, transform.rotation) as GameObject;
		}
				
		// The hit-sound copy is always named sean_sfx_object, so while one exists no new hit sound
		// is spawned, whichever character is hit.
		if (GameObject.Find ("sean_sfx_object") == null) {
			GameObject sound = Instantiate (GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
			sound.name = "sean_sfx_object";

			if (character == "emma_suit" || character == "emma_uniform") {
				sound.GetComponent<SFXObject> ().OnPlaySound ("emmahit", 1.5f);
			}

			if (character == "sean_suit" || character == "sean_uniform") {
				sound.GetComponent<SFXObject> ().OnPlaySound ("seanhit", 1.5f);
			}
		}	
		
		if (characterEnergy < 0)
			characterEnergy = 0;

		if (GameObject.Find ("face_placeholder" + playerId) != null) {
			GameObject.Find ("txtEnergy" + playerId).GetComponent<Text> ().text = characterEnergy.ToString () + "%";		
			// The bar is 0.4 units wide per energy point, so 100 energy gives 40 and 0 collapses
			// it.
			GameObject.Find ("energy_bar" + playerId).GetComponent<RectTransform> ().sizeDelta = new Vector2 (0.4f * characterEnergy, 5f);
		}
	}
	
	public void OnCheckDeath ()
	{
		// The death sequence runs once, only when energy is at or below zero, the character is
		// still alive and godMode is off.
		if (characterEnergy <= 0 && alive == true && godMode == false) {
			alive = false;	

			// Dying to a player's bullet or stab sets a Steam achievement.
			if (lastHit == "bullet(Clone)" || lastHit == "stab(Clone)")
            {
				SteamAchievements.SetAchievement ("ACH_BACKSTABBER");
			}			

			footstepParticle.Stop ();
			gameObject.GetComponent<SphereCollider> ().enabled = false;
			gameObject.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			GameObject sound = Instantiate (GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
			if (selectedCharacter == primaryCharacter.sean || selectedCharacter == primaryCharacter.sean_clothed) {	
				sound.GetComponent<SFXObject> ().OnPlaySound ("seandie", 1.5f);
			}

			if (selectedCharacter == primaryCharacter.emma || selectedCharacter == primaryCharacter.emma_military) {
				sound.GetComponent<SFXObject> ().OnPlaySound ("emmadie", 1.5f);
			}

			if (GameManager.goreOff == 0) {
				Object playerDeadObject = Instantiate (playerDeadPrefab, transform.position, transform.rotation);
			}

			characterObject.GetComponent<SpriteRenderer> ().enabled = false;

			if (weapon != "Knife") {
				weaponSprite.GetComponent<SpriteRenderer> ().enabled = false;
				crosshairObject.GetComponent<SpriteRenderer> ().enabled = false;
			}

			if (weapon == "Knife") {
				knifeSprite.GetComponent<SpriteRenderer> ().enabled = false;
			}

			// Clearing the Player tag drops this character from the count below, so the mission
			// fails only when no Player-tagged object remains.
			gameObject.tag = "Untagged";

			missionComponent.CollectPlayers ();

			if (GameObject.FindGameObjectsWithTag ("Player").Length == 0) {
				// DeathPoint is moved to where the last character fell before the failure is
				// reported.
				GameObject.Find ("DeathPoint").transform.position = transform.position;
				missionComponent.OnMissionFailed ();
			}
		}

		// lastHit is cleared on every call, so a later collision that does no damage is not
		// counted as a player kill.
		lastHit = string.Empty;

	}
	
	/// <summary>
	/// Public entry point that starts ShakeSean.
	/// </summary>
	public void OnShakeSean ()
	{
		StartCoroutine (ShakeSean ());
	}	
	
	/// <summary>
	/// Nudges the character 1 unit left, then after 0.1 seconds moves it 1 unit right from wherever
	/// it is by then, so movement in between is kept.
	/// </summary>
	IEnumerator ShakeSean () {

		transform.position = new Vector3 (transform.position.x - 1f, transform.position.y, transform.position.z);
		yield return new WaitForSeconds (0.1f);		
		transform.position = new Vector3 (transform.position.x + 1f, transform.position.y, transform.position.z);
	}
   	
       
	
	


}
