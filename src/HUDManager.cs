using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hud manager. Manages the character HUD, as well as integrates the HUD elements for the rewired plugin
/// </summary>
public class HUDManager : MonoBehaviour {

	public GameObject playerFace0;
	public GameObject playerEnergy0;
	public GameObject playerAmmo0;
	public GameObject playerFace1;
	public GameObject playerEnergy1;
	public GameObject playerAmmo1;
	[Header("Mobile controls")]
	public GameObject mobileControls;
	public GameObject mapObject;
	public GameObject rewiredObject;
	public GameObject njgmapObject;
	public GameObject waterObject;
	public GameObject wavesObject; 


	/// <summary>
	/// hides the player 2 face if not assigned
	/// </summary>
	void Start () 
	{
		// When the game is not started from the splash screen, the player slots may not be
		// initialized, so the player 2 HUD is hidden without reading them.
		if(GameManager.fromSplash)
		{
			if(!GameManager.playerCharacter[1].characterAssigned) 
			{
				HideHUD(1);	
			}
		}else{
			HideHUD(1);		
		}

		// The edition string is compared exactly; a value other than "Mobile" or "Steam" leaves
		// the mobile controls as set in the scene.
		if(GameManager.gameEdition=="Mobile")
		{
			mobileControls.SetActive(true);
			if(mapObject!=null) mapObject.SetActive(false);
			rewiredObject.SetActive(false);
			njgmapObject.SetActive(false);
			waterObject.SetActive(false);
			wavesObject.SetActive(false);
		}
		if(GameManager.gameEdition=="Steam")
		{
			mobileControls.SetActive(false);
		}
	}
	

	/// <summary>
	/// Hides the HUD (Player face: energy and ammo)
	/// </summary>
	/// <param name="hudID">Player number.</param>
	public void HideHUD(int hudID)
	{
		// Only player 2 (id 1) can be hidden; any other id does nothing.
		if(hudID == 1)
		{
			playerFace1.SetActive(false);
			playerEnergy1.SetActive(false);
			playerAmmo1.SetActive(false);
		}
	}

}
