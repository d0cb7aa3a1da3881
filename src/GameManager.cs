using UnityEngine;

public class GameManager : MonoBehaviour 
{
	
	public static bool fromSplash;

	public static int progress; //current level of progress the player is currently on
	public static int gameScore; //the complete score of all episode levels
		public static int difficulty; //0 is Easy, 1 is Normal, 2 is Hardcore, used for score multipliers
	public static GameState gameState;
	public static GameMode gameMode;
	public static string selectedCharacter;
	//read values from GUIManager, use this to lower loading when you have a lot of enemies
	public static int currentSoldierNumber;

	public static int currentObjectsNumber; 
	public static int currentMoney;
	//goals that must be surpassed in order to get an achievement
	public static int episode1Normal;
	public static int episode2Normal; 
	public static int episode3Normal;
	public static int episode4Normal;
	public static int episode5Normal;
	public static int episode6Normal;
	public static int episode1Hard;
	public static int episode2Hard;
	public static int episode3Hard;
	public static int episode4Hard;
	public static int episode5Hard;
	public static int episode6Hard;
	public static string gameEdition = "Steam"; //or mobile
	public static string controlsEdition = "TwoStick";
	public static string holidayEdition = "None";
	public static int goreOff;
	public static float sfxVolume = 0.5f;
	public static float musicVolume = 0.5f;
	public static bool fullscreen = true;
	public static int[] levelUnlocked = new int[31];
	public static int[] levelScore = new int[31];
	public static GameCharacter[] playerCharacter = new GameCharacter[2];
	public static string gameLanguage = "en";

	public static int levelLimit = 20;

	public enum GameState {splash, menu, options, confirmation, briefing, mission, ingame_options, ingame_confirmation, debriefing, debriefing_confirmation, cut, restart, restart_confirmation, controls, idle, reset, language};
	public enum GameMode {single, coop, multi };


	/// <summary>
	/// Activated when the game saves. Saves in player prefs the general game information
	/// </summary>
	/// <param name="_level">_level.</param>
	public static void OnSaveGame(int _level)
	{
		PlayerPrefs.SetFloat("sfx_volume", sfxVolume);
		PlayerPrefs.SetFloat("music_volume", musicVolume);
		PlayerPrefs.SetInt("difficulty", difficulty);
		PlayerPrefs.SetInt("gamescore", gameScore);
		PlayerPrefs.SetInt("gamegore", goreOff);

		if(_level!=0)
		{                   //sets "level_1" to true
			// Level keys are "level" plus the number, for example "level3", "level3score" and
			// "level3difficulty". Level 0 only stores the general settings.
			PlayerPrefs.SetInt("level" + _level.ToString(), 1);  
			PlayerPrefs.SetInt("level" + _level.ToString()+"score", levelScore[_level]); //puts the value of the level score inside
			
			//set the main menu modifications not to change when difficulty is changed
			if(PlayerPrefs.GetInt("level" + _level.ToString()+"difficulty") <= difficulty) 
			{
				PlayerPrefs.SetInt("level" + _level.ToString()+"difficulty", difficulty);
			}
		}
	}

	/// <summary>
	/// Activated when the game loads. Loads in player prefs the general game information
	/// </summary>
	public static void OnLoadGame()
	{
		sfxVolume = PlayerPrefs.GetFloat("sfx_volume");
		musicVolume = PlayerPrefs.GetFloat("music_volume");

		if(PlayerPrefs.GetInt("fullscreen") == 1)
		{
			fullscreen = true;
			if(!Screen.fullScreen)
			{
				SetFullScreen();
			}
		}else{
			fullscreen = false;
			if(Screen.fullScreen)
			{
				SetWindow();
			}
		}

		// Levels are numbered 1 to 30; index 0 of the arrays is never filled here.
		for(int i=1; i<=30; i++)
		{  
			//initialize the level_ progress
			levelUnlocked[i] = PlayerPrefs.GetInt("level" + i.ToString()); //sets "level_1" to true
			levelScore[i] = PlayerPrefs.GetInt("level" + i.ToString()+"score"); //load the value of the level score inside
			PlayerPrefs.GetInt("level" + i.ToString()+"difficulty");
		}
		
		// Progress becomes the first level not yet unlocked. When all 30 are unlocked the loop
		// never assigns it, so progress keeps its previous value.
		for(int a=1; a<=30; a++)
		{  
			//load the position of the map for progress 
			if(levelUnlocked[a]==0)
			{
				progress = a;
				break;	
			}
		}

		// Progress is capped at levelLimit, so levels past the limit cannot be reached on the map.
		if(progress > levelLimit)
			progress = levelLimit;

		gameScore = PlayerPrefs.GetInt("gamescore");
		difficulty = PlayerPrefs.GetInt("difficulty");

		// Gore is read only when the key exists; otherwise goreOff keeps its current value.
		if(PlayerPrefs.HasKey("gamegore"))
		{
			goreOff = PlayerPrefs.GetInt("gamegore");
		}
	}
	
	public static void SetFullScreen()
	{
		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		PlayerPrefs.SetInt("fullscreen", 1);
	}

	public static void SetWindow()
	{
		// The windowed size is always 1280x720, whatever the screen resolution.
		Screen.SetResolution(1280, 720, false);
		PlayerPrefs.SetInt("fullscreen", 0);
	}

	/// <summary>
	/// When the game starts for the first time. Called from the splash screen
	/// It shoud initializen all the player prefs variables, and call load, and initialize the player characters
	/// </summary>
	public static void OnFirstStart()
	{
		// The "first_start" key tells a returning player apart from a first launch. A first launch
		// writes defaults for every key so the load that follows reads known values.
		if(PlayerPrefs.HasKey("first_start"))//difference between the splash and the game starting.
		{
			playerCharacter = new GameCharacter[2];
			OnLoadGame();
			InitializePlayers();
		}
		else 
		{
			PlayerPrefs.SetString("versiontype", "beta");
			PlayerPrefs.SetInt("first_start", 1);
			PlayerPrefs.SetFloat("sfx_volume", 0.50f); //value should be equal to the value of the slider in SetMenu
			PlayerPrefs.SetFloat("music_volume", 0.50f);//value should be equal to the value of the slider in SetMenu
			PlayerPrefs.SetInt("fullscreen", 1);
			PlayerPrefs.SetInt("gamegore", 0);
			for(int i=1; i<=30; i++)
			{  
				//set and save first time levels for not beign able to choose special levels
				PlayerPrefs.SetInt("level" + i.ToString(), 0);
				PlayerPrefs.SetInt("level" + i.ToString()+"score", 0);
				PlayerPrefs.SetInt("level" + i.ToString()+"difficulty", 0);
			}
			
			PlayerPrefs.SetInt("gamescore", 0);	
			PlayerPrefs.SetInt("difficulty", 0); //Easy difficulty at first
			
			OnLoadGame();
			InitializePlayers();
		}
	}

	public static void OnChangeGameState(GameState _state)
	{
		gameState = _state;
	}

	/// <summary>
	/// Instantiantes all the player prefs for the characters 
	/// </summary>
	public static void InitializePlayers()
	{
		// Both player slots are reset to the same defaults and marked unassigned, so slot 1 is
		// hidden in the HUD until it is assigned.
		for(int i = 0; i<=1; i++)
		{       
			playerCharacter[i] = new GameCharacter();
			playerCharacter[i].characterAssigned = false;
			playerCharacter[i].characterControllerID = 1;
			playerCharacter[i].characterControllerType = "keyboard-mouse";
			playerCharacter[i].characterName = "sean";	
		}
	}

	/// <summary>
	/// Checks the achievements and gives the goals to set new achievements.
	/// </summary>
	public static void CheckAchievements()
	{
		if(PlayerPrefs.GetInt("level1")== 1)
		{
			SteamAchievements.SetAchievement("ACH_FIRST_BLOOD");
		}

		int totalNormal = 0;
		int totalHard = 0;
		int totalLevel = 0;
		
		// Each episode is five consecutive levels, so episode n covers levels 5n-4 to 5n. An
		// episode counts only when all five levels are cleared; difficulty above 0 counts as
		// Normal, and exactly 2 counts as Hard.
		for(int i=1; i<=5; i++)
		{
			if(PlayerPrefs.GetInt("level" + i.ToString()) == 1)
			{
				totalLevel++;
				
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") > 0) {totalNormal++;}
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") == 2) {totalHard++;}
			}
		}
		
		if(totalLevel == 5)
		{
			SteamAchievements.SetAchievement("ACH_SPIN_DOCTOR");
			
			// The same achievement may be set by any episode; the episode flags set here feed the
			// all-episode achievements at the end.
			if(totalNormal == 5){episode1Normal = 1; SteamAchievements.SetAchievement("ACH_A_GENT");}
			if(totalHard == 5){episode1Hard = 1; SteamAchievements.SetAchievement("ACH_MASTER_A_GENT");}
		}
		
		int totalNormal2 = 0;
		int totalHard2 = 0;
		int totalLevel2 = 0;
		
		for(int i=6; i<=10; i++)
		{
			if(PlayerPrefs.GetInt("level" + i.ToString()) == 1)
			{
				totalLevel2++;
				
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") > 0) {totalNormal2++;}
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") == 2) {totalHard2++;}
			}
		}
		
		if(totalLevel2 == 5)
		{
			SteamAchievements.SetAchievement("ACH_WILD_CAT");
			
			if(totalNormal2 == 5){episode2Normal = 1; SteamAchievements.SetAchievement("ACH_A_GENT");}
			if(totalHard2 == 5){episode2Hard = 1; SteamAchievements.SetAchievement("ACH_MASTER_A_GENT");}
		}
		
		int totalNormal3 = 0;
		int totalHard3 = 0;
		int totalLevel3 = 0;
		
		for(int i=11; i<=15; i++)
		{
			if(PlayerPrefs.GetInt("level" + i.ToString()) == 1)
			{
				totalLevel3++;
				
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") > 0) {totalNormal3++;}
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") == 2) {totalHard3++;}
			}
		}
		
		if(totalLevel3 == 5)
		{
			if(totalNormal3 == 5){episode3Normal = 1; SteamAchievements.SetAchievement("ACH_A_GENT");}
			if(totalHard3 == 5){episode3Hard = 1; SteamAchievements.SetAchievement("ACH_MASTER_A_GENT");}
		}
		
		int totalNormal4 = 0;
		int totalHard4 = 0;
		int totalLevel4 = 0;
		
		for(int i=16; i<=20; i++)
		{
			if(PlayerPrefs.GetInt("level" + i.ToString()) == 1)
			{
				totalLevel4++;
				
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") > 0) {totalNormal4++;}
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") == 2) {totalHard4++;}
			}
		}
		
		if(totalLevel4 == 5)
		{
			if(totalNormal4 == 5){episode4Normal = 1; SteamAchievements.SetAchievement("ACH_A_GENT");}
			if(totalHard4 == 5){episode4Hard = 1; SteamAchievements.SetAchievement("ACH_MASTER_A_GENT");}
		}
		
		int totalNormal5 = 0;
		int totalHard5 = 0;
		int totalLevel5 = 0;
		
		for(int i=21; i<=25; i++)
		{
			if(PlayerPrefs.GetInt("level" + i.ToString()) == 1)
			{
				totalLevel5++;
				
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") > 0) {totalNormal5++;}
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") == 2) {totalHard5++;}
			}
		}

		if(totalLevel5 == 5)
		{
			if(totalNormal5 == 5){episode5Normal = 1; SteamAchievements.SetAchievement("ACH_A_GENT");}
			if(totalHard5 == 5){episode5Hard = 1; SteamAchievements.SetAchievement("ACH_MASTER_A_GENT");}
		}
		
		int totalNormal6 = 0;
		int totalHard6 = 0;
		int totalLevel6 = 0;
		
		for(int i=26; i<=30; i++)
		{
			if(PlayerPrefs.GetInt("level" + i.ToString()) == 1)
			{
				totalLevel6++;
				
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") > 0) {totalNormal6++;}
				if(PlayerPrefs.GetInt("level" + i.ToString() + "difficulty") == 2) {totalHard6++;}
			}
		}
		
		if(totalLevel6 == 5)
		{
			if(totalNormal6 == 5){episode6Normal = 1; SteamAchievements.SetAchievement("ACH_A_GENT");}
			if(totalHard6 == 5){episode6Hard = 1; SteamAchievements.SetAchievement("ACH_MASTER_A_GENT");}
		}
		
		// These flags are static and only ever set to 1 here, so they persist for the session and
		// combine results from every episode.
		if(episode1Normal > 0 && 
		   episode2Normal > 0 && 
		   episode3Normal > 0 && 
		   episode4Normal > 0 && 
		   episode5Normal > 0 && 
		   episode6Normal > 0){SteamAchievements.SetAchievement("ACH_REAL_A_GENT");}
		
		if(episode1Hard > 0 && 
		   episode2Hard > 0 && 
		   episode3Hard > 0 && 
		   episode4Hard > 0 && 
		   episode5Hard > 0 && 
		   episode6Hard > 0){SteamAchievements.SetAchievement("ACH_A_GENT_SUPREME");}
		
	}

	/// <summary>
	/// Character class, that contains the variables of a character
	/// </summary>
	public class GameCharacter
	{
		public bool characterAssigned;
		public string characterName;
		public int characterControllerID;
		public string characterControllerType;
		public int speedParameter;
		public int bulletResistance; 
		public int grenadeResistance;
		public int natureStealth;
		public int urbanStealth;
	}
}
