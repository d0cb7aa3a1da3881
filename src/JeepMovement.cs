/*
 * Drives a player-controlled jeep. It reads move, look and button input from Rewired, or from
 * ETCInput on the Mobile edition. It turns that input into a smoothed rigidbody velocity, a body
 * facing and a gun aim, and handles shooting, grenades, damage and death. Start calls
 * InitializeJeep once the GameManager slot for playerId has a character. While that slot stays
 * assigned and Rewired is ready, Update runs Initialize once and then each frame calls GetInput,
 * ProcessInput, OnVehicleRotation and OnWeaponRotation in that order, with the axis fields,
 * xMovement/yMovement, SpeedValue and in_bullet carrying state between them. Collisions feed OnHit
 * and OnCheckDeath, which update the HUD objects named with the player number and fail the mission
 * when no Player-tagged object is left.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Rewired;
using System;
using Rewired.ControllerExtensions;

public class JeepMovement : MonoBehaviour {

    [Header("Basic parameters")]
    public int playerId = 0; // To distinguish between various players / Do not touch!!
    private Player player; // Rewired Player / Do not touch!!
    [NonSerialized] private bool initialized; // Do not touch!!
	public Controller myController;
	public bool keyboardOnly = false;

	/// <summary>
	/// Health in percent as shown on the HUD. OnCollisionEnter lowers it, OnHit clamps it at 0 and
	/// OnCheckDeath tests it.
	/// </summary>
	public int characterEnergy;
    /// <summary>
    /// Copied from the GameManager character name in InitializeJeep and compared in OnHit to pick
    /// the hit voice.
    /// </summary>
    public string character;

    /// <summary>
    /// When true, OnCheckDeath never kills the jeep, although energy still drops and the HUD still
    /// updates.
    /// </summary>
    public bool godMode;

    /// <summary>
    /// Cleared at the end of every OnCheckDeath call.
    /// </summary>
    public string lastHit;

    /// <summary>
    /// Voice set used by OnCheckDeath. InitializeJeep maps sean_uniform to sean, sean_suit to
    /// sean_clothed, emma_suit to emma and emma_uniform to emma_military.
    /// </summary>
    public enum primaryCharacter
    {
        sean,
        emma,
        sean_clothed,
        emma_military

    }

	public primaryCharacter selectedCharacter = primaryCharacter.sean;

    public GameObject bloodPrefab;
    public GameObject playerDeadPrefab;
    public GameObject jeepGun;

    public Animator myAnimator;
    public SpriteRenderer mySprite;

    public float zAngle;
    public GameObject shootPoint;
    public GameObject gunfireAnim;

    /// <summary>
    /// Fire-rate latch. It is true from the moment ShootBullet spawns a bullet until its 0.1 s wait
    /// ends, so held fire gives at most about ten shots per second.
    /// </summary>
    public bool in_bullet = false;

    /// <summary>
    /// Grenades left. InitializeJeep sets it from the mission parameters and ThrowBomb spends it.
    /// </summary>
    public int bombQuantity = 0;

    /// <summary>
    /// Helper transform that snaps each frame to face the move stick. vehicleBody eases toward its
    /// rotation in Update, and its layer is set to match the player's.
    /// </summary>
    public Transform targetRotation;

    /// <summary>
    /// Target velocity per axis in units per second, computed by ProcessInput from the raw move
    /// axes.
    /// </summary>
    public float xMovement = 0f;
    public float yMovement = 0f;

    /// <summary>
    /// Smoothed velocity actually given to the rigidbody, copied from SpeedValue in Update.
    /// </summary>
    public float xMovementFinal = 0f;
    public float yMovementFinal = 0f;

    /// <summary>
    /// Running Slerp of the velocity toward (xMovement, yMovement), advanced once per frame in
    /// Update.
    /// </summary>
    public Vector3 SpeedValue;

    /// <summary>
    /// True while axisMoveX or axisMoveY is nonzero. When false, ProcessInput zeroes the velocity
    /// at once instead of letting SpeedValue ease out.
    /// </summary>
    public bool inMoving = false;

    public ParticleSystem footstepParticle;

    public bool alive = true;

    public GameObject crosshairObject;

    public Vector3 target;

    public GameObject vehicleBody;
    public GameObject vehicleBodySprite;

    [Header("Vehicle Sprites")]
    public Sprite vehicleUp;
    public Sprite vehicleDown;
    public Sprite vehicleLeft;
    public Sprite vehicleRight;
    public Sprite vehicleUpLeft;
    public Sprite vehicleUpRight;
    public Sprite vehicleDownRight;
    public Sprite vehicleDownLeft;

    [Header("Gun")]
    public GameObject weaponHolderObject;
    public GameObject weaponSprite;
    /// <summary>
    /// World-space point the gun holder turns toward, set each frame by OnWeaponRotation.
    /// </summary>
    public Vector3 targetWeapon;

    /// <summary>
    /// Latest input values, public so they show in the Inspector. The Raw set comes from
    /// GetAxisRaw, and on Mobile both sets hold the same ETCInput value.
    /// </summary>
    [Header("Axes Exposed")]
    public float axisMoveX = 0f;
    public float axisMoveY = 0f;
    public float axisLookX = 0f;
    public float axisLookY = 0f;

    public float axisRawMoveX = 0f;
    public float axisRawMoveY = 0f;
    public float axisRawLookX = 0f;
    public float axisRawLookY = 0f;


    // Use this for initialization
    void Start () {

        // Nothing is set up for a slot without a character, and Update checks the same flag before
        // doing anything.
        if (GameManager.playerCharacter[playerId].characterAssigned == true)
        {
            InitializeJeep();
        }

    }

    // Update is called once per frame
    void Update () {

        if (GameManager.playerCharacter[playerId].characterAssigned == true)
        {

        if (!ReInput.isReady) return; // Exit if Rewired isn't ready. This would only happen during a script recompile in the editor.

        // Initialize the Player
        if (!initialized) Initialize();

        // Get Input
		GetInput();
		// ProcessInput runs before SpeedValue is advanced below, so the velocity it applies is the
		// smoothed value from the previous frame.
		ProcessInput();

        OnVehicleRotation();
        OnWeaponRotation();

        // At a rate of deltaTime*20 the body covers about a third of the remaining turn per frame
        // at 60 fps, so it catches up to targetRotation within a few frames.
        vehicleBody.transform.rotation = Quaternion.Slerp(vehicleBody.transform.rotation, targetRotation.rotation, Time.deltaTime * 20f);

         // At deltaTime*5, about 0.083 per frame at 60 fps, the velocity covers roughly 93% of a
         // change in target after half a second.
         SpeedValue = Vector3.Slerp(SpeedValue, new Vector3(xMovement, yMovement, 0f), Time.deltaTime * 5f);

            xMovementFinal = SpeedValue.x;
            yMovementFinal = SpeedValue.y;

        // Engine pitch rises with raw stick deflection: magnitude 0 gives 1.0, 0.6 gives 1.3 and 1
        // gives 1.5. A diagonal of (1,1) has magnitude about 1.41, which would give 1.71 and is
        // clamped just below.
        GetComponent<AudioSource>().pitch = 1f + new Vector3(axisRawMoveX, axisRawMoveY, 0f).magnitude / 2f;

            if (GetComponent<AudioSource>().pitch > 1.5f)
            {
                GetComponent<AudioSource>().pitch = 1.5f;
            }

            // The cursor is hidden only in the mission state. It is left unlocked in both
            // branches.
            if (GameManager.gameState == GameManager.GameState.mission)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.None;
            }
            else
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }

        }
        else
        {
        }
    }

    /// <summary>
    /// Fills the axis fields for this frame and acts on button presses. While the jeep is dead
    /// nothing is read, so the axis fields keep their last values.
    /// </summary>
    public void GetInput()
    {

        if (alive == true)
        {

            string axisLookXName = "Look Horizontal";
            string axisLookYName = "Look Vertical";
            string axisMoveXName = "Move Horizontal";
            string axisMoveYName = "Move Vertical";

            // Every edition except Mobile reads through the Rewired player. Mobile reads the
            // on-screen ETCInput controls, where raw and smoothed values come from the same call.
            if (GameManager.gameEdition != "Mobile")
            {
                axisLookX = player.GetAxis(axisLookXName);
                axisLookY = player.GetAxis(axisLookYName);

                axisRawLookX = player.GetAxisRaw(axisLookXName);
                axisRawLookY = player.GetAxisRaw(axisLookYName);

                axisMoveX = player.GetAxis(axisMoveXName);
                axisMoveY = player.GetAxis(axisMoveYName);

                axisRawMoveX = player.GetAxisRaw(axisMoveXName);
                axisRawMoveY = player.GetAxisRaw(axisMoveYName);
            }

            if (GameManager.gameEdition == "Mobile")
            {
                axisLookX = ETCInput.GetAxis(axisLookXName);
                axisLookY = ETCInput.GetAxis(axisLookYName);

                axisRawLookX = ETCInput.GetAxis(axisLookXName);
                axisRawLookY = ETCInput.GetAxis(axisLookYName);

                axisMoveX = ETCInput.GetAxis(axisMoveXName);
                axisMoveY = ETCInput.GetAxis(axisMoveYName);

                axisRawMoveX = ETCInput.GetAxis(axisMoveXName);
                axisRawMoveY = ETCInput.GetAxis(axisMoveYName);
            }

            // Mouse Stuff
            if (keyboardOnly == true)
            {
              // In keyboard mode the crosshair is detached from the jeep and placed at the mouse's
              // world position every frame, with z fixed at -0.5.
              crosshairObject.transform.parent = null;
              crosshairObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("weapon_sprites/crosshair_mouse");
                   Vector3 worldPos = Camera.main.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

            crosshairObject.transform.position = new Vector3(worldPos.x, worldPos.y, -0.5f);
            }

        // Arc cosine of the horizontal move axis in degrees: 1 gives 0°, 0 gives 90° and -1 gives
        // 180°.
        zAngle = Mathf.Acos(axisMoveX) * 180f / Mathf.PI;

            if (zAngle > 25f && zAngle < 165f)
            {

            }

            // Buttons are read through Rewired only for the Steam edition and through ETCInput
            // only for Mobile. Any other edition gets movement and aim but no firing, grenades or
            // objectives.
            if (GameManager.gameEdition == "Steam")
            {
                // Pressing shows the muzzle-flash sprite, holding fires whenever the in_bullet
                // latch is clear, and releasing hides the flash.
                if (player.GetButtonDown("Fire") == true)
                {
                    gunfireAnim.GetComponent<SpriteRenderer>().enabled = true;
                }

                if (player.GetButton("Fire") == true && in_bullet == false)
                {
                    StartCoroutine(ShootBullet());
                }

                if (player.GetButtonUp("Fire") == true)
                {
                    gunfireAnim.GetComponent<SpriteRenderer>().enabled = false;

                }

                if (player.GetButtonDown("Throw Bomb") == true)
                {
                    ThrowBomb();
                }

                // Placeholder, changing weapons
                if (player.GetButtonDown("Change Weapon") == true)
                {

                }

                // Special
                if (player.GetButtonDown("Set Special") == true)
                {

                }

                // Objectives are shown only during a mission and only while
                // Mission.missionInscribed is false. This needs an object named Mission in the
                // scene.
                if (player.GetButtonDown("Objectives") == true)
                {
                    if (GameManager.gameState == GameManager.GameState.mission)
                    {
                        if (GameObject.Find("Mission").GetComponent<Mission>().missionInscribed == false)
                        {
                           StartCoroutine(GameObject.Find("Mission").GetComponent<Mission>().DisplayMissionObjectives());
                        }
                    }
                }

            }

            // On Mobile the look stick both aims and fires. Pushing it past 0.75 fires, so (0.6,
            // 0.6) at about 0.85 shoots, while (0.5, 0.5) at about 0.71 does not and hides the
            // flash.
            if(GameManager.gameEdition == "Mobile")
            {

                float rawLookMagnitude = new Vector2(axisRawLookX, axisRawLookY).magnitude;

                if (Mathf.Abs(rawLookMagnitude) > 0.75f)
                {
                    if (in_bullet == false)
                    {
                        StartCoroutine(ShootBullet());
                    }
                }

                else
                {
                    gunfireAnim.GetComponent<SpriteRenderer>().enabled = false;
                }

                // Mobile grenades and objectives use ETCInput buttons with the same names as the
                // Rewired actions.
                if (ETCInput.GetButtonDown("Throw Bomb") == true)
                {

                    ThrowBomb();
                }

                if (ETCInput.GetButtonDown("Objectives") == true)
                {
                    if (GameManager.gameState == GameManager.GameState.mission)
                    {
                        if (GameObject.Find("Mission").GetComponent<Mission>().missionInscribed == false)
                        {
                            StartCoroutine(GameObject.Find("Mission").GetComponent<Mission>().DisplayMissionObjectives());
                        }
                    }
                }

            }

        }

    }

	// Process input and apply it to the vehicle
	public void ProcessInput()
    {

            // Movement applies only while alive and in the mission state. Otherwise the rigidbody
            // velocity is left as it was.
            if (alive == true)
        {
            if (GameManager.gameState == GameManager.GameState.mission)
            {
                // When both axes are above 0.5 the input counts as diagonal and uses 72 per axis,
                // so (1,1) gives (72,72), about 102 units/s, against 120 for (1,0). With either
                // axis at 0.5 or less both use 120, so (1, 0.4) gives (120, 48).
                if (Mathf.Abs(axisRawMoveX) > 0.5f && Mathf.Abs(axisRawMoveY) > 0.5f)
                {
                    xMovement = axisRawMoveX * 72f;
                    yMovement = axisRawMoveY * 72f;
                }
                else
                {
                    xMovement = axisRawMoveX * 120f;
                    yMovement = axisRawMoveY * 120f;
                }

                // Moving is judged on axisMoveX/Y from GetAxis, not on the raw values used for
                // speed.
                if (axisMoveX != 0f || axisMoveY != 0f)
                {
                    inMoving = true;
                    myAnimator.SetBool("in_moving", true);

                    // Play is called only when the particles are stopped, so the system is not
                    // restarted every frame.
                    if (footstepParticle.isPlaying == false)
                    {
                        footstepParticle.Play();
                    }
                }
                else
                {
                    if (axisMoveX == 0f && axisMoveY == 0f)
                    {
                        inMoving = false;
                    }

                    footstepParticle.Stop();
                    myAnimator.SetBool("in_moving", false);
                }

                // While moving, the velocity is the eased xMovementFinal/yMovementFinal. Once
                // input stops, the velocity drops to zero at once, although SpeedValue keeps
                // easing down in Update.
                if (inMoving == true)
                {
                    transform.GetComponent<Rigidbody>().velocity = new Vector3(xMovementFinal, yMovementFinal, 0f);
                }
                else
                {
                    transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
                }


            }
            else
            {


            }


        }

		}

    /// <summary>
    /// Binds the Rewired player for playerId and gives it only the device chosen in GameManager:
    /// either the keyboard with mouse aiming, or one joystick.
    /// </summary>
    private void Initialize()
    {
        // Get the Rewired Player object for this player.
        player = ReInput.players.GetPlayer(playerId);
        // Marked done before the device setup, so Update never calls this again.
        initialized = true;

        // Keyboard mode strips joysticks and their maps from this player. It also sets
        // keyboardOnly, which moves the crosshair and gun aim to the mouse.
        if (GameManager.playerCharacter[playerId].characterControllerType == "Keyboard")
        {
       
     player.controllers.RemoveController(ControllerType.Joystick, playerId);
            player.controllers.maps.ClearMaps(ControllerType.Joystick, true);

            myController = ReInput.controllers.Keyboard;

            keyboardOnly = true;
        }

        // Joystick mode strips keyboard and mouse controllers and maps, then picks the joystick
        // whose id GameManager stored for this slot.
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


        // If characterControllerType matches neither string, myController keeps whatever was
        // assigned before.
        player.controllers.AddController(myController, true);


    }

    /// <summary>
    /// Prepares the jeep for its assigned character. It positions the jeep, builds the body sprite,
    /// sets collision layers, loads the grenade count for the current mission and fills the HUD.
    /// </summary>
    public void InitializeJeep()
    {
        alive = true;
        
        // Spawn placement is skipped while an object tagged cut exists.
        if (GameObject.FindGameObjectWithTag("cut") == null)
        {
            SpawnCharacter();
        }

        string charString = GameManager.playerCharacter[playerId].characterName;
        character = charString;

        // Each known name loads its body prefab from Resources, parents it to the jeep and sets a
        // local offset for that sprite. sean_uniform sits at the origin, sean_suit sits 3.6 up and
        // both emma bodies sit 5.4 up, each of the last three at z -0.08.
        if (charString == "sean_uniform")
        {
            selectedCharacter = primaryCharacter.sean;

            GameObject bodyPrefab = Resources.Load<GameObject>("characters/jeep_body_sean_uniform");
            vehicleBodySprite = Instantiate(bodyPrefab, transform.position, transform.rotation) as GameObject;
            vehicleBodySprite.transform.parent = gameObject.transform;
            vehicleBodySprite.name = "jeep_body_sean_uniform";
            vehicleBodySprite.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        if (charString == "sean_suit")
        {
            selectedCharacter = primaryCharacter.sean_clothed;

            GameObject bodyPrefab = Resources.Load<GameObject>("characters/jeep_body_sean_suit");
            vehicleBodySprite = Instantiate(bodyPrefab, transform.position, transform.rotation) as GameObject;
            vehicleBodySprite.transform.parent = gameObject.transform;
            vehicleBodySprite.name = "jeep_body_sean_suit";
            vehicleBodySprite.transform.localPosition = new Vector3(0f, 3.6f, -0.08f);
        }

        if (charString == "emma_suit")
        {
            selectedCharacter = primaryCharacter.emma;

            GameObject bodyPrefab = Resources.Load<GameObject>("characters/jeep_body_emma_suit");
            vehicleBodySprite = Instantiate(bodyPrefab, transform.position, transform.rotation) as GameObject;
            vehicleBodySprite.transform.parent = gameObject.transform;
            vehicleBodySprite.name = "jeep_body_emma_suit";
            vehicleBodySprite.transform.localPosition = new Vector3(0f, 5.4f, -0.08f);
        }

        if (charString == "emma_uniform")
        {
            selectedCharacter = primaryCharacter.emma_military;

            GameObject bodyPrefab = Resources.Load<GameObject>("characters/jeep_body_emma_uniform");
            vehicleBodySprite = Instantiate(bodyPrefab, transform.position, transform.rotation) as GameObject;
            vehicleBodySprite.transform.parent = gameObject.transform;
            vehicleBodySprite.name = "jeep_body_emma_uniform";
            vehicleBodySprite.transform.localPosition = new Vector3(0f, 5.4f, -0.08f);
        }

        // With a name other than the four above, vehicleBodySprite keeps its earlier value, and
        // these lookups use that object.
        mySprite = vehicleBodySprite.GetComponent<SpriteRenderer>();
        myAnimator = vehicleBodySprite.GetComponent<Animator>();

        // Player 0 goes on layer 11 and player 1 on layer 12. ShootBullet puts each player's
        // bullets on the same layer, so the project's layer collision settings decide what those
        // bullets meet.
        if (playerId == 0)
        {
            gameObject.layer = 11;
            targetRotation.gameObject.layer = 11;
        }

        if (playerId == 1)
        {
            gameObject.layer = 12;
            targetRotation.gameObject.layer = 12;
        }


        // The grenade count comes from a Resources prefab named MissionParameters followed by
        // GameManager.progress, so progress 3 loads MissionParameters3.
        MissionParameters missionPar = Resources.Load<GameObject>("missions/MissionParameters" + GameManager.progress.ToString()).GetComponent<MissionParameters>();

        bombQuantity = missionPar.grenadeQuantity;

        CountGrenades();

        // HUD text and avatar are filled only when this player's face_placeholder object exists in
        // the scene.
        if (GameObject.Find("face_placeholder" + playerId.ToString()) != null)
        {

            Debug.Log(charString + " Usao u face");

            GameObject.Find("txtEnergy" + playerId.ToString()).GetComponent<UnityEngine.UI.Text>().text = characterEnergy.ToString() + "%";
            GameObject.Find("face_placeholder_avatar" + playerId.ToString()).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("avatars/" + charString);
        }
    }

	/// <summary>
	/// Spawns one bullet and blocks further shots for 0.1 s through in_bullet. Both callers start
	/// it only when the latch is clear.
	/// </summary>
	public IEnumerator ShootBullet()
	{

        in_bullet = true;

        GameObject gunBullet = Instantiate(Resources.Load<GameObject>("bullets_explosions/bullet_N17"), shootPoint.transform.position, transform.rotation) as GameObject;
        gunBullet.GetComponent<BulletProperties>().shooterId = playerId;
        // OnCollisionEnter matches this fixed name, together with shooterId, to tell player
        // bullets apart.
        gunBullet.name = "bullet(Clone)";

        if (playerId == 0)
        {
            gunBullet.layer = 11;
        }

        if (playerId == 1)
        {
            gunBullet.layer = 12;
        }

        gunBullet.GetComponent<SpriteRenderer>().sortingOrder = 108;

        // Faces the bullet sprite along the gun holder's local rotation.
        gunBullet.transform.rotation = weaponHolderObject.transform.localRotation;

        // The bullet travels along shootPoint's forward axis at 400 units/s.
        gunBullet.GetComponent<Rigidbody>().velocity = shootPoint.transform.forward * 400f;

        // A hit on the other player then costs (20 - 2) + GameManager.difficulty energy in
        // OnCollisionEnter.
        gunBullet.GetComponent<BulletProperties>().dmgBullet = 20;

        // Sounds are played by cloning the scene's sfx_object at the jeep's position.
        GameObject shotSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
        shotSFX.GetComponent<SFXObject>().OnPlaySound("shot", 0.5f);

      
        yield return new WaitForSeconds(0.1f);
        in_bullet = false;
	}

	/// <summary>
	/// Does nothing when no grenades are left. Otherwise it spends one, refreshes the HUD count and
	/// launches a grenade along shootPoint's forward axis at 100 units/s, a quarter of bullet
	/// speed.
	/// </summary>
	public void ThrowBomb()
	{

        if (bombQuantity > 0)
        {
            bombQuantity -= 1;
            CountGrenades();

            GameObject grenadePrefab = Resources.Load<GameObject>("bullets_explosions/grenade_anim");
            GameObject grenade = Instantiate(grenadePrefab, shootPoint.transform.position, grenadePrefab.transform.rotation) as GameObject;
            grenade.GetComponent<Rigidbody>().velocity = shootPoint.transform.forward * 100f;

            grenade.GetComponent<HandGrenade>().thrower = "player";
        }


	}

    /// <summary>
    /// Writes bombQuantity into txtGrenade plus the player number, but only when that player's
    /// face_placeholder exists.
    /// </summary>
    public void CountGrenades()
    {
        if (GameObject.Find("face_placeholder" + playerId.ToString()) != null)
        {
            GameObject.Find("txtGrenade" + playerId.ToString()).GetComponent<UnityEngine.UI.Text>().text = bombQuantity.ToString();
        }
    }

    /// <summary>
    /// In multi and coop modes the jeeps start 11 units left of the SpawnPoint object for player 0,
    /// or 11 right for any other id, at z -0.1. In other modes the jeep stays where it was placed.
    /// </summary>
    public void SpawnCharacter()
    {
        if (GameManager.gameMode == GameManager.GameMode.multi || GameManager.gameMode == GameManager.GameMode.coop)
        {
            float plusX = 0f;

            if (playerId == 0)
            {
                plusX = -11f;

            }

            else
            {
                plusX = 11f;
            }


            gameObject.transform.position = new Vector3(GameObject.Find("SpawnPoint").transform.position.x + plusX, GameObject.Find("SpawnPoint").transform.position.y, -0.1f);
        }


    }

    /// <summary>
    /// Turns targetRotation toward the move stick and tells the animator which of eight directions
    /// the body faces.
    /// </summary>
    public void OnVehicleRotation()
    {
        // The target is the helper's own position offset by the stick, so only the stick's
        // direction matters.
        target = new Vector3(targetRotation.position.x + axisMoveX, targetRotation.position.y + axisMoveY, 0f);
        Vector3 localTarget = targetRotation.InverseTransformPoint(target);
        // Atan2(x, y) is the angle from the helper's local up axis toward local x, and rotating by
        // 90 minus that angle puts local x on the target. A target straight along local x gives 90
        // and no turn, while one straight along local up gives 0 and a +90 turn.
        float angle = Mathf.Atan2(localTarget.x, localTarget.y) * Mathf.Rad2Deg;
        float angleInverse = -angle;

        // Below 0.2 stick magnitude the facing is kept, so a released stick leaves the jeep
        // pointing its last way.
        if (new Vector2(axisMoveX, axisMoveY).magnitude > 0.2f)
        {
            targetRotation.Rotate(0, 0, angleInverse + 90);

        }


        // eulerAngles.z is in [0, 360), so the right-facing sector wraps around 0.
        if (vehicleBody.transform.eulerAngles.z > 337.5f || vehicleBody.transform.eulerAngles.z <= 22.5f)
        {
            myAnimator.SetFloat("LastX", 1);
            myAnimator.SetFloat("LastY", 0);
        }

        // Eight 45° sectors centred on 0, 45, …, 315 degrees map to LastX/LastY. A body angle of
        // 100° falls in 67.5 to 112.5 and gives (0, 1). The angle read is vehicleBody's eased
        // rotation, so the animation follows the body rather than the helper.
        if (vehicleBody.transform.eulerAngles.z > 22.5f && vehicleBody.transform.eulerAngles.z <= 67.5f)
        {
            myAnimator.SetFloat("LastX", 1);
            myAnimator.SetFloat("LastY", 1);
        }

        if (vehicleBody.transform.eulerAngles.z > 67.5f && vehicleBody.transform.eulerAngles.z <= 112.5f)
        {
            myAnimator.SetFloat("LastX", 0);
            myAnimator.SetFloat("LastY", 1);
        }


        if (vehicleBody.transform.eulerAngles.z > 112.5f && vehicleBody.transform.eulerAngles.z <= 157.5f)
        {
            myAnimator.SetFloat("LastX", -1);
            myAnimator.SetFloat("LastY", 1);
        }

        if (vehicleBody.transform.eulerAngles.z > 157.5f && vehicleBody.transform.eulerAngles.z <= 202.5f)
        {
            myAnimator.SetFloat("LastX", -1);
            myAnimator.SetFloat("LastY", 0);
        }


        if (vehicleBody.transform.eulerAngles.z > 202.5f && vehicleBody.transform.eulerAngles.z <= 247.5f)
        {
            myAnimator.SetFloat("LastX", -1);
            myAnimator.SetFloat("LastY", -1);
        }

        if (vehicleBody.transform.eulerAngles.z > 247.5f && vehicleBody.transform.eulerAngles.z <= 292.5f)
        {
            myAnimator.SetFloat("LastX", 0);
            myAnimator.SetFloat("LastY", -1);
        }

        if (vehicleBody.transform.eulerAngles.z > 292.5f && vehicleBody.transform.eulerAngles.z <= 337.5f)
        {
            myAnimator.SetFloat("LastX", 1);
            myAnimator.SetFloat("LastY", -1);
        }
    }

    /// <summary>
    /// Aims the gun holder at the mouse in keyboard mode, or along the look stick otherwise. It
    /// flips the gun sprite on the Y axis when the aim points left.
    /// </summary>
    public void OnWeaponRotation()
    {
        // Weapon Movement

        if (keyboardOnly == true)
        {
            Vector3 mousePos = Camera.main.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

            targetWeapon = new Vector3(mousePos.x, mousePos.y, 0f);
        }


        else
        {
            // Stick mode uses the holder's position plus the look axes, so only their direction
            // counts.
            targetWeapon = new Vector3(weaponHolderObject.transform.position.x + axisLookX, weaponHolderObject.transform.position.y + axisLookY, 0f);
        }

        Vector3 localTarget = weaponHolderObject.transform.InverseTransformPoint(targetWeapon);
        float angle = Mathf.Atan2(localTarget.x, localTarget.y) * Mathf.Rad2Deg;
        float angleInverse = -angle;

        // The turn and flip happen only while the look axes exceed 0.2 in magnitude, in mouse mode
        // as well.
        if (new Vector2(axisLookX, axisLookY).magnitude > .2f)
        {
            weaponHolderObject.transform.Rotate(0, 0, angleInverse + 90);

            // Stick mode picks the side by the sign of axisLookX, with 0 counting as left. Mouse
            // mode compares the cursor's world x with the jeep's.
            if (keyboardOnly == false)
            {
                if (axisLookX > 0f)
                {
                    weaponSprite.GetComponent<SpriteRenderer>().flipY = false;
                }
                else
                {
                    weaponSprite.GetComponent<SpriteRenderer>().flipY = true;
                }
            }
            else
            {
                Vector3 worldPos = Camera.main.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);

                if (worldPos.x > transform.position.x)
                {
                    weaponSprite.GetComponent<SpriteRenderer>().flipY = false;
                }
                else
                {
                    weaponSprite.GetComponent<SpriteRenderer>().flipY = true;
                }
            }
        }



    }

    /// <summary>
    /// Damage comes from enemy bullets and from player bullets or stabs whose shooterId is another
    /// player, so the jeep's own shots are ignored. The amount is (dmgBullet - 2) +
    /// GameManager.difficulty, so a 20-damage bullet at difficulty 1 costs 19. The death check runs
    /// after every collision, hit or not.
    /// </summary>
    void OnCollisionEnter (Collision other)
    {
        if (other.gameObject.name == "enemybullet(Clone)" || (other.gameObject.name == "bullet(Clone)" && other.gameObject.GetComponent<BulletProperties>().shooterId != playerId) || (other.gameObject.name == "stab(Clone)" && other.gameObject.GetComponent<BulletProperties>().shooterId != playerId))
        {

            characterEnergy = characterEnergy - ((other.gameObject.GetComponent<BulletProperties>().dmgBullet - 2) + GameManager.difficulty);
            OnHit();

        }

        OnCheckDeath();
    }

    /// <summary>
    /// Spawns blood, plays a hit voice, clamps energy at 0 and refreshes this player's energy text
    /// and bar.
    /// </summary>
    public void OnHit()
    {

                    GameObject blood = Instantiate(bloodPrefab, transform.position, transform.rotation) as GameObject;

            // No new hit voice starts while an object named sean_sfx_object exists, whichever
            // character is hit.
            if (GameObject.Find("sean_sfx_object") == null)
            {
                GameObject playerHitSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
                playerHitSFX.name = "sean_sfx_object";

                if (character == "emma_suit" || character == "emma_uniform")
                {
   
                    playerHitSFX.GetComponent<SFXObject>().OnPlaySound("emmahit", 1.5f);

                }

                if (character == "sean_suit" || character == "sean_uniform")
                {
                   
                    playerHitSFX.GetComponent<SFXObject>().OnPlaySound("seanhit", 1.5f);
                }
            }

        if (characterEnergy < 0)
        {
            characterEnergy = 0;

        }
        if (GameObject.Find("face_placeholder" + playerId.ToString()) != null)
        {
            GameObject.Find("txtEnergy" + playerId.ToString()).GetComponent<UnityEngine.UI.Text>().text = characterEnergy.ToString() + "%";
            // Bar width is 0.4 per energy point, so 100 gives 40 and 25 gives 10.
            GameObject.Find("energy_bar" + playerId.ToString()).GetComponent<RectTransform>().sizeDelta = new Vector2(.4f * characterEnergy, 5f);
        }

    }

    /// <summary>
    /// Kills the jeep once when energy is 0 or below, unless godMode is on. Clearing alive stops
    /// repeats and also stops GetInput and ProcessInput from acting.
    /// </summary>
    public void OnCheckDeath()
    {
        if (characterEnergy <= 0  && alive == true && godMode == false)
        {

            alive = false;

            footstepParticle.Stop();

            // The collider is disabled and the velocity zeroed, so the wreck takes no more
            // collisions and stops.
            gameObject.GetComponent<SphereCollider>().enabled = false;
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;


            GameObject playerDeadSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;

            if (selectedCharacter == primaryCharacter.sean || selectedCharacter == primaryCharacter.sean_clothed)
            {
                
                playerDeadSFX.GetComponent<SFXObject>().OnPlaySound("seandie", 1.5f);
            }

            if (selectedCharacter == primaryCharacter.emma || selectedCharacter == primaryCharacter.emma_military)
            {
      
                playerDeadSFX.GetComponent<SFXObject>().OnPlaySound("emmadie", 1.5f);
            }

            GameObject expl = Instantiate(Resources.Load<GameObject>("bullets_explosions/grenade_explosion"), transform.position, transform.rotation) as GameObject;


            GameObject explosionSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
            explosionSFX.GetComponent<SFXObject>().OnPlaySound("grenade", 3f);

            var deadPlayerBody = Instantiate(playerDeadPrefab, transform.position, transform.rotation);

			mySprite.enabled = false;
		    weaponSprite.GetComponent<SpriteRenderer>().enabled = false;
		    gunfireAnim.GetComponent<SpriteRenderer>().enabled = false;
         
            // Dropping the Player tag removes this jeep from the count below. Once no
            // Player-tagged object remains, DeathPoint moves here and the mission fails.
            gameObject.tag = "Untagged";

            if (GameObject.FindGameObjectsWithTag("Player").Length == 0)
            {
                GameObject.Find("DeathPoint").transform.position = transform.position;

                GameObject.Find("Mission").GetComponent<Mission>().OnMissionFailed();
            }        

		}

        lastHit = "";
    }

}
