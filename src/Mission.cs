/*
 * Sets up a mission scene and tracks its objectives until the mission ends in success or failure.
 * Start sets the holiday flag and launches MissionStart. MissionStart either uses the settings
 * already chosen in GameManager or, when the scene was opened directly, fills in defaults through
 * FetchDefaultMissionParameters. Both paths then register the objectives, start the music, spawn
 * the player characters or jeeps and collect them. Objectives report back through
 * CheckMissionCompletion, which lights the finish marker and calls OnMissionSuccessfull.
 * OnClearGame freezes the scene before the debriefing or retry menu is created.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
 
public class Mission : MonoBehaviour
{
    [Header("References")]
    public GameObject[] _targets;

    public enum MissionType
    {
        standard = 0,
        special = 1,
        plane = 2,
        jeep = 3,
        ski = 4,
        boat = 5,
        network = 6,
    }

    public enum MissionWallType
    {
        Trees = 0,
        Walls = 1
    }

    public enum SpecialWeapon
    {
        None = 0,
        Dynamite = 1,
        Sniper = 2,
        Bug = 3
    }

    public int id;
    
    public MissionType missionType;
    public MissionWallType missionWallType;
    /// <summary>
    /// Count of registered objectives. It is also the index of the last slot, which
    /// InitializeObjectives reserves for the finish marker.
    /// </summary>
    public int missionObjNumber;

    public string missionName;
    public MissionParameters.MissionAmbient missionAmbient;
    public int moneyAmount;
    public SpecialWeapon specialWeapon;

    /// <summary>
    /// These four arrays run in parallel and are indexed by objective id. Slot 0 is never used, so
    /// ids run from 1 to missionObjNumber and the 20-slot arrays hold at most 19 objectives.
    /// </summary>
    public GameObject[] objectiveItems;
    public bool[] objectiveFinished;
    public string[] objectiveAlias;
    public string[] objectiveType;

    public bool markerFinishReached;

    public AudioClip missionMusic;
    public AudioClip missionFailedMusic;

    public GameObject sfxObject;

    /// <summary>
    /// True while DisplayMissionObjectives is showing the objective list on screen, and for half a
    /// second after it clears.
    /// </summary>
    public bool missionInscribed;

    /// <summary>
    /// Remembers which object is the finish marker and the id it got during the scan, so
    /// InitializeObjectives can move it to the last slot.
    /// </summary>
    private GameObject _tempLastObj;
    private int _tempLastInd;

    // initializing algorithm
    void Start()
    {
        // Halloween check
        string dayOfMonth = System.DateTime.Today.Day.ToString();
        string monthOfYear = System.DateTime.Today.Month.ToString();

        // Day and month are compared as the unpadded strings ToString produces. A match on any of
        // the listed days sets the Halloween edition, and every other day resets the flag to
        // "None".
        if ((dayOfMonth == "29" || dayOfMonth == "30" || dayOfMonth == "31") && monthOfYear == "10" || dayOfMonth == "1" && monthOfYear == "11" )
        {
            GameManager.holidayEdition = "Halloween";
        }
        else
        { 
            GameManager.holidayEdition = "None";
        }

        // The half-second delay gives the other scene objects time to start before the minimap,
        // objectives and UI are looked up by name.
        StartCoroutine(MissionStart(0.5f));
        sfxObject = GameObject.Find("sfx_object");

        // Only standard missions get the recurring pumpkin event, even when the Halloween edition
        // is active.
        if (GameManager.holidayEdition == "Halloween" && missionType == MissionType.standard)
        {
            StartCoroutine(SpawnPumpkin());
        }
    }

    // start coroutine
    public IEnumerator MissionStart(float _pause)
    {
        yield return new WaitForSeconds(_pause);

        // The minimap is optional. When one exists, it follows the CameraTarget object.
        if (GameObject.Find("Minimap") != null)
        {
            GameObject.Find("Minimap").GetComponent<MELNEDOR.Map>().target = GameObject.Find("CameraTarget").transform;
        }

        // fromSplash means the player and controller settings are already in GameManager.
        // Otherwise the scene was opened directly and defaults are built first.
        if (GameManager.fromSplash)
        {
            objectiveItems = new GameObject[20];
            objectiveFinished = new bool[20];
            objectiveAlias = new string[20];
            objectiveType = new string[20];

            InitializeObjectives();
            InitializeMissionMusic();

            // Network missions spawn no characters on this path. Only the direct-start path
            // handles them.
            if (missionType == MissionType.standard || missionType == MissionType.plane)
            {
                InitializeCharacters();
            }

            // Ski and boat missions use the same on-foot Player prefab as standard and plane
            // missions.
            if (missionType == MissionType.ski || missionType == MissionType.boat)
            {
                InitializeCharacters();
            }

            if (missionType == MissionType.jeep)
            {
                InitializeJeeps();
            }

            // Must run after the spawn calls so the new Player0 and Player1 objects are included.
            CollectPlayers();
            
            // The parameters asset is chosen by GameManager.progress. For example, progress 3
            // loads "missions/MissionParameters3".
            MissionParameters _missionParameterContainer = Resources.Load<MissionParameters>("missions/" + "MissionParameters" + GameManager.progress.ToString());
            missionAmbient = _missionParameterContainer.missionAmbient;
        }
        else
        {
            StartCoroutine(FetchDefaultMissionParameters());
        }
    }

    /// <summary>
    /// Caches every object currently tagged Player, for example Player0 and Player1 after spawning.
    /// </summary>
    public void CollectPlayers()
    {
        _targets = GameObject.FindGameObjectsWithTag("Player");
    }

    // default parameters when the mission is started directly
    public IEnumerator FetchDefaultMissionParameters()
    {
        // Loads saved data before the values below are overwritten for a direct start.
        GameManager.OnLoadGame();

        if (missionType != MissionType.network) {
            // The level number is read from the scene name after its first five characters, so a
            // name such as level7 gives progress 7. Network scenes keep the loaded progress.
            GameManager.progress = int.Parse(Application.loadedLevelName.Substring(5));
        }

        // Builds a fresh two-slot roster. The short waits below give InitializePlayers time before
        // the slots are written.
        GameManager.playerCharacter = new GameManager.GameCharacter[2];
        GameManager.InitializePlayers();
           
        // Player 1 is given the keyboard and a fixed character, and player 2 stays unassigned.
        // Only one character is spawned.
        yield return new WaitForSeconds(0.1f);

        GameManager.playerCharacter[0].characterAssigned = true;
        GameManager.playerCharacter[1].characterAssigned = false;
        GameManager.playerCharacter[0].characterControllerID = 0;
        GameManager.playerCharacter[0].characterControllerType = "Keyboard";
        GameManager.playerCharacter[0].characterName = "sean_uniform";

        yield return new WaitForSeconds(0.1f);
        // Setting fromSplash marks the settings as ready, so a scene reload takes the normal path
        // in MissionStart.
        GameManager.fromSplash = true;

        objectiveItems = new GameObject[20];
        objectiveFinished = new bool[20];
        objectiveAlias = new string[20];
        objectiveType = new string[20];

        InitializeObjectives();
        InitializeMissionMusic();

        if (missionType == MissionType.standard || missionType == MissionType.plane)
        {
            InitializeCharacters();
        }

        if (missionType == MissionType.ski || missionType == MissionType.boat)
        {
            InitializeCharacters();
        }

        // Network missions spawn characters only on this direct-start path.
        if (missionType == MissionType.network)
        {
            InitializeCharacters();
        }

        if (missionType == MissionType.jeep)
        {
            InitializeJeeps();
        }

        CollectPlayers();

        // The ambient is fixed to Nature here instead of being read from a MissionParameters
        // asset.
        missionAmbient = MissionParameters.MissionAmbient.Nature; 
    }

    // initialize characters from parameters
    public void InitializeCharacters()
    {
        if (GameManager.playerCharacter[0].characterAssigned)
        {
            // playerId is written on the loaded prefab before Instantiate, so the spawned copy
            // carries the id. Both players spawn at this object's position and are named Player0
            // and Player1.
            GameObject _playerObject = Resources.Load<GameObject>("characters/" + "Player");
            _playerObject.GetComponent<CharacterMovement>().playerId = 0;

            GameObject _holderObject = Instantiate(_playerObject, transform.position, transform.rotation) as GameObject;
            _holderObject.name = "Player0";
        }

        if (GameManager.playerCharacter[1].characterAssigned)
        {
            GameObject _player2Object = Resources.Load<GameObject>("characters/" + "Player");
            _player2Object.GetComponent<CharacterMovement>().playerId = 1;

            GameObject _holder2Object = Instantiate(_player2Object, transform.position, transform.rotation) as GameObject;
            _holder2Object.name = "Player1";
        }
    }

    /// <summary>
    /// Same as InitializeCharacters, but with the Jeep prefab and its JeepMovement id.
    /// </summary>
    public void InitializeJeeps()
    {
        if (GameManager.playerCharacter[0].characterAssigned)
        {
            GameObject _playerObject = Resources.Load<GameObject>("characters/" + "Jeep");
            _playerObject.GetComponent<JeepMovement>().playerId= 0;

            GameObject _holderObject = Instantiate(_playerObject, transform.position, transform.rotation) as GameObject;
            _holderObject.name = "Player0";
        }

        if (GameManager.playerCharacter[1].characterAssigned)
        {
            GameObject _player2Object = Resources.Load<GameObject>("characters/" + "Jeep");
            _player2Object.GetComponent<JeepMovement>().playerId = 1;

            GameObject _holder2Object = Instantiate(_player2Object, transform.position, transform.rotation) as GameObject;
            _holder2Object.name = "Player1";
        }
    }

    // initialize objectives
    private void InitializeObjectives()
    {
        // restart the soldiers & object counts
        GameManager.currentSoldierNumber = 0;
        // Soldier, object and money counters restart on every mission start.
        GameManager.currentObjectsNumber = 0;

        // restart the money count
        GameManager.currentMoney = 0;

        // change game state to mission
        if (GameObject.FindGameObjectWithTag("cut") == null)
        {
            GameManager.OnChangeGameState(GameManager.GameState.mission);
        }

        // id is reused as a running counter, so after the scan it equals the number of objectives
        // found.
        id = 0;

        object[] _objectList;
        // Every GameObject in the scene is scanned, and each one with an Objective component gets
        // the next id, starting at 1, in scan order.
        _objectList = FindObjectsOfType(typeof(GameObject));

        foreach (GameObject _item in _objectList)
        {
            if (_item.GetComponent<Objective>() != null)
            {
                id++;

                // The id is also written back to the Objective, so it can later mark its own slot
                // in objectiveFinished.
                objectiveItems[id] = _item;
                objectiveItems[id].GetComponent<Objective>().objectiveID = id;

                objectiveFinished[id] = false;
                objectiveAlias[id] = objectiveItems[id].GetComponent<Objective>().alias;

                objectiveType[id] = objectiveItems[id].GetComponent<Objective>().missionObjective.ToString();

                // The finish marker is recognised by its object name, the same name
                // CheckMissionCompletion looks for.
                if(_item.name == "marker_finish")
                {
                    _tempLastObj = _item;
                    _tempLastInd = id;
                }
            }
        }

        // Swaps the finish marker into the last slot. For example, with A at 1, marker_finish at 2
        // and B at 3, B moves to 2 and the marker to 3, and both Objectives get their new ids.
        if(_tempLastInd != id)
        {
            objectiveItems[_tempLastInd] = objectiveItems[id];
            objectiveItems[_tempLastInd].GetComponent<Objective>().objectiveID = _tempLastInd;
            objectiveFinished[_tempLastInd] = false;
            objectiveAlias[_tempLastInd] = objectiveItems[_tempLastInd].GetComponent<Objective>().alias;
            objectiveType[_tempLastInd] = objectiveItems[_tempLastInd].GetComponent<Objective>().missionObjective.ToString();

            objectiveItems[id] = _tempLastObj;
            objectiveItems[id].GetComponent<Objective>().objectiveID = id;
            objectiveFinished[id] = false;
            objectiveAlias[id] = objectiveItems[id].GetComponent<Objective>().alias;
            objectiveType[id] = objectiveItems[id].GetComponent<Objective>().missionObjective.ToString();
        }
        
        missionObjNumber = id;
        // An empty string can never trigger success. This first check only sets up the marker
        // colour, so a mission whose only objective is the finish marker shows it lit at once.
        CheckMissionCompletion(string.Empty);

        StartCoroutine(DisplayMissionObjectives());
    }

    // checking mission objectives
    public void CheckMissionCompletion(string _objective)
    {
        Localization _remoteLocalizer = Resources.Load<GameObject>("localization/" + "LocalizationContainer").GetComponent<Localization>();

        // find true objectives
        int _objectiveCount = 0;
        // Counts the finished slots from 1 to missionObjNumber. Slot 0 is skipped.
        for (int i = 1; i <= missionObjNumber; i++)
        {
            if (objectiveFinished[i])
            {
                _objectiveCount++;
            }
        }

        // Lights the finish marker once every slot except the last, which holds the marker, is
        // done. For example, with 4 objectives and 1 to 3 finished, the count is 3, which equals 4
        // minus 1, and slot 4 is still open.
        if((_objectiveCount == missionObjNumber - 1 && objectiveFinished[missionObjNumber] == false) || _objectiveCount == missionObjNumber)
        {
            GameObject.Find("marker_finish").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
        }

        // The finish marker was reached while other objectives are still open, so a localized "not
        // all objectives" text pops up at the marker instead.
        if(_objectiveCount < missionObjNumber && objectiveFinished[missionObjNumber])
        {
            GameObject _instaTextHolder = Instantiate(Resources.Load<GameObject>("markers/" + "InstaText"), GameObject.Find("marker_finish").transform.position, GameObject.Find("marker_finish").transform.rotation) as GameObject;
            _instaTextHolder.GetComponentInChildren<UnityEngine.UI.Text>().text = _remoteLocalizer.GetString(GameManager.gameLanguage, "txt_notallobjectives");
        }

        // Success needs every slot finished, and the report must come from the object named
        // marker_finish.
        if (_objectiveCount == missionObjNumber && _objective == "marker_finish")
        {
            OnMissionSuccessfull();
        }
    }

    // display mission assignments
    public IEnumerator DisplayMissionObjectives()
    {
        // The short wait lets InitializeObjectives finish filling the arrays before they are read.
        yield return new WaitForSeconds(0.2f);

        // update mission map
        if (GameObject.Find("MapTexture") != null)
        {
            GameObject.Find("MapTexture").GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load<Texture>("mission_images/" + "level" + GameManager.progress.ToString());
        }
        

        string _missionName = Resources.Load<GameObject>("missions/" + "MissionParameters" + GameManager.progress.ToString()).GetComponent<MissionParameters>().missionName;

        Localization _localizationObject = Resources.Load<GameObject>("localization/" + "LocalizationContainer").GetComponent<Localization>();

        missionName = _missionName;
        missionInscribed = true;

        // Dims the screen with a half-transparent black panel while the mission title is typed
        // out.
        GameObject.Find("imgMissionBlack").GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0.5f);
        GameObject.Find("txtMissionName").GetComponent<TextTyper>().typeText = _localizationObject.GetString(GameManager.gameLanguage, "txt_missionname") + " " + _localizationObject.GetString(GameManager.gameLanguage, "txt_missiontitle" + Resources.Load<GameObject>("missions/" + "MissionParameters" + GameManager.progress.ToString()).GetComponent<MissionParameters>().missionID.ToString());
        GameObject.Find("txtMissionName").GetComponent<TextTyper>().OnTypeText();

        // Reveals one objective line every half second. Each line i is drawn in its own text
        // object named txtMissionObjective plus i.
        for (int i = 1; i <= missionObjNumber; i++)
        {
            yield return new WaitForSeconds(0.5f);

            // Finished objectives are drawn at half opacity so they stand out from open ones.
            if (objectiveFinished[i])
            {
                GameObject.Find("txtMissionObjective" + i.ToString()).GetComponent<UnityEngine.UI.Text>().color = new Color(1f, 1f, 1f, 0.5f);
            }
            else
            {
                GameObject.Find("txtMissionObjective" + i.ToString()).GetComponent<UnityEngine.UI.Text>().color = new Color(1f, 1f, 1f, 1f);
            }

            GameObject.Find("txtMissionObjective" + i.ToString()).GetComponent<TextTyper>().typeText = "- " + _localizationObject.GetString(GameManager.gameLanguage, objectiveType[i]) + " " + _localizationObject.GetString( GameManager.gameLanguage, objectiveAlias[i]); 
            GameObject.Find("txtMissionObjective" + i.ToString()).GetComponent<TextTyper>().OnTypeText();
        }

        // The list stays visible for three seconds before every line and the dimming panel are
        // cleared.
        yield return new WaitForSeconds(3);

        GameObject.Find("txtMissionName").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

        for (int i = 1; i <= missionObjNumber; i++)
        {
            GameObject.Find("txtMissionObjective" + i.ToString()).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        }

        GameObject.Find("imgMissionBlack").GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0f);

        yield return new WaitForSeconds(0.5f);

        // missionInscribed is cleared half a second after the screen is cleared.
        missionInscribed = false;
    }

    // initialize mission music
    public void InitializeMissionMusic()
    {
        StartCoroutine(PlayMusic());
    }

    // play music coroutine
    public IEnumerator PlayMusic()
    {
        // The steps are staggered: the ambient sound starts after 0.5 s, the mission clip is set 1
        // s later, and it plays 1 s after that.
        yield return new WaitForSeconds(0.5f);

        if (GameObject.Find("AmbientSound") != null)
        {
            GameObject.Find("AmbientSound").GetComponent<AudioSource>().Play();
        }

        yield return new WaitForSeconds(1f);

        gameObject.GetComponent<AudioSource>().clip = missionMusic;

        yield return new WaitForSeconds(1f);

        gameObject.GetComponent<AudioSource>().Play();       
    }

    // mission failed
    public void OnMissionFailed()
    {
        // Swaps this object's AudioSource to the failure clip, then clears the scene and opens the
        // retry menu.
        gameObject.GetComponent<AudioSource>().clip = missionFailedMusic;
        gameObject.GetComponent<AudioSource>().Play();

        OnClearGame();

        StartCoroutine(OpenRetryDialog());
    }

    /// <summary>
    /// The MissionFailed menu is created one second after the failure, at the origin.
    /// </summary>
    private IEnumerator OpenRetryDialog()
    {
        yield return new WaitForSeconds(1f);

        Object restartDialog = Instantiate(Resources.Load<GameObject>("menus/" + "MissionFailed"), new Vector3(0, 0, 0), transform.rotation);
        restartDialog.name = "MissionFailed";
        
    }

    // mission successfull
    public void OnMissionSuccessfull()
    {
        Localization _remoteLocalizer = Resources.Load<GameObject>("localization/" + "LocalizationContainer").GetComponent<Localization>();

        // Flags the camera target as finished, then types a localized "mission accomplished" text
        // over a dimmed panel.
        GameObject.Find("CameraTarget").GetComponent<CameraTarget>().missionFinished = true;
        GameObject.Find("txtMissionAccomplished").GetComponent<TextTyper>().typeText = _remoteLocalizer.GetString(GameManager.gameLanguage, "txt_missionaccomplished");
        GameObject.Find("txtMissionAccomplished").GetComponent<TextTyper>().OnTypeText();
        GameObject.Find("bckMissionAccomplished").GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0.5f);

        // The money collected in this mission is added to the overall score before the scene is
        // cleared.
        GameManager.gameScore += GameManager.currentMoney;

        OnClearGame();
        StartCoroutine(OpenDebriefingDialog());
    }

    // clear the game when the mission ends
    public void OnClearGame()
    {
        // Freezes the scene when a mission ends: players lose their colliders, velocity and
        // movement, explosives are removed, and enemy coroutines are stopped.
        GameObject[] _players = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] _explosives = GameObject.FindGameObjectsWithTag("explosive");
        GameObject[] _enemies = GameObject.FindGameObjectsWithTag("enemy_soldier");

        foreach(GameObject _player in _players)
        {
            if(_player != null)
            {
                if(_player.GetComponent<BoxCollider>() != null)
                {
                    _player.GetComponent<BoxCollider>().enabled = false;
                }

                if (_player.GetComponent<SphereCollider>() != null)
                {
                    _player.GetComponent<SphereCollider>().enabled = false;
                }

                if (_player.GetComponent<CapsuleCollider>() != null)
                {
                    _player.GetComponent<CapsuleCollider>().enabled = false;
                }

                if (_player.GetComponent<Rigidbody>() != null)
                {
                    _player.GetComponent<Rigidbody>().velocity = Vector3.zero;
                }

                if (_player.GetComponent<CharacterMovement>() != null)
                {
                    _player.GetComponent<CharacterMovement>().characterObject.GetComponent<Animator>().SetBool("in_moving", false);
                }

                if (_player.GetComponent<JeepMovement>() != null)
                {
                    _player.GetComponent<JeepMovement>().inMoving = false;
                }

                // Untagging the players hides them from any later search for Player-tagged
                // objects.
                _player.tag = "Untagged";
            }
        }

        if (_explosives.Length > 0)
        {
            foreach (GameObject _explosive in _explosives)
            {
                if (_explosive != null)
                {
                    Object.Destroy(_explosive);
                }
            }
        }

        if (_enemies.Length > 0)
        {
            foreach (GameObject _enemy in _enemies)
            {
                if(_enemy != null && _enemy.GetComponent<EnemyMovement>() != null)
                {
                    // StopAllCoroutines is called on each enemy's EnemyMovement component. Other
                    // components on the enemy keep running.
                    _enemy.GetComponent<EnemyMovement>().StopAllCoroutines();
                }
            }
        }
    }

    // mission debriefing
    IEnumerator OpenDebriefingDialog()
    {
        // The state is set to idle, then the code waits four seconds.
        GameManager.gameState = GameManager.GameState.idle;
        yield return new WaitForSeconds(4);

        // The Debriefing menu is created only if no other code has switched the state to
        // debriefing in the meantime, which avoids a second copy.
        if (GameManager.gameState != GameManager.GameState.debriefing)
        {
            Object debriefingDialog = Instantiate(Resources.Load<GameObject>("menus/" + "Debriefing"), new Vector3(0, 0, 0), transform.rotation);
            debriefingDialog.name = "Debriefing";
        }
        
    }

    // holliday F.X.
    public IEnumerator SpawnPumpkin()
    {
        // The int overload of Random.Range excludes its maximum, so each event starts after 45 to
        // 89 seconds.
        yield return new WaitForSeconds(Random.Range(45, 90));

        GameObject halloweenSFX = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
        halloweenSFX.GetComponent<SFXObject>().OnPlaySound("halloween", 15.0f);

        GameObject redOverlay = Instantiate(Resources.Load<GameObject>("red_overlay"), Vector3.zero, Quaternion.identity) as GameObject;
        redOverlay.name = "red_overlay";
        redOverlay.transform.parent = GameObject.Find("HUD").transform;
        redOverlay.GetComponent<RectTransform>().localScale = new Vector3(7, 5, 0);
        redOverlay.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 0.5f);

        // Spawns the pumpkin 44 units above the camera, scales it in over half a second, and fades
        // in a red overlay stretched across the HUD.
        GameObject pumpkinObject = Instantiate(Resources.Load<GameObject>("Soldiers/" + "pumpkin"), new Vector3(GameObject.Find("Main Camera").transform.position.x, GameObject.Find("Main Camera").transform.position.y + 44, 0), Quaternion.identity) as GameObject;
        pumpkinObject.name = "pumpkin";
        pumpkinObject.transform.DOScale(new Vector3(1, 1, 1), 0.5f);

        yield return new WaitForSeconds(15);

        // After 15 seconds the pumpkin shrinks for 0.5 s and is destroyed at 0.7 s, so the
        // scale-out tween has finished.
        if (pumpkinObject != null)
        {
            pumpkinObject.transform.DOScale(Vector3.zero, 0.5f);
            Destroy(pumpkinObject, 0.7f);
        }

        // Restarting itself makes the event repeat for as long as this object lives.
        StartCoroutine(SpawnPumpkin());
    }

}
