/*
 * Applies a pickup's effect when a trigger collider touches it. A touching object named
 * "jeep_pointer" feeds health or grenades to the JeepMovement on its parent. A "Player"-tagged
 * object with CharacterMovement can gain money, ammo, health, grenades or a weapon. For a player,
 * the pickup may also report a group objective or mission objective, and it shows a localized
 * floating text. A consumed pickup turns off its collider and sprite, plays its sound, and is
 * destroyed two seconds later. A health pickup touched at full energy stays in place instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class PickupManager : MonoBehaviour {

	/// <summary>
	/// Unity stores enum fields by numeric value, so inserting members before existing ones changes
	/// the type of pickups already placed in scenes. Members starting with "Ammo" are matched by
	/// that prefix, and the others by their plain name.
	/// </summary>
	public enum PickupType{
		Health, AmmoPistol, AmmoSilencer, AmmoUk46, AmmoN17, AmmoOUG, AmmoRPG, AmmoFlamethrower, Grenade,
		Uk46, N17, OUG, Pistol, Silencer, RPG, Flamethrower, undefined, Beamer, AmmoBeamer
	};

	/// <summary>
	/// Set only when the energy after healing is below 50, as energy/50; for example 30 gives 0.6.
	/// </summary>
	public float healthPercent;
	public PickupType pickupElement;
	/// <summary>
	/// A player picking up anything but health receives this value plus 50 per difficulty level; in
	/// the jeep branch only a grenade pays.
	/// </summary>
	public int moneyValue;
	/// <summary>
	/// Overwritten with the amount granted and shown as "+N" in the floating text; it stays 0 for
	/// undefined pickups.
	/// </summary>
	public int quantityValue;
	/// <summary>
	/// Reset in Start; a branch that consumes the pickup sets it, and the closing check of each
	/// branch schedules destruction from it.
	/// </summary>
	public bool markForDestruction;


	// Use this for initialization
	void Start () {
		markForDestruction = false;
	}

	void OnTriggerEnter (Collider other) {
		// Loaded from Resources on every trigger contact, since any branch below may need
		// localized text.
		Localization localizationService = Resources.Load<GameObject> ("localization/LocalizationContainer").GetComponent<Localization> ();
		
		//Jeep-Aufnehmer
		if (other.gameObject.name == "jeep_pointer") {
			// The jeep's state lives on the parent of the object named "jeep_pointer".
			JeepMovement jMovement = other.gameObject.transform.parent.gameObject.GetComponent<JeepMovement> ();
			
			if (pickupElement == PickupType.Grenade) {
				// A grenade, the only paying pickup a jeep takes, adds its money value plus 50 per
				// difficulty level, e.g. 100 at difficulty 2 gives 200.
				GameObject.Find ("Mission").GetComponent<Mission> ().moneyAmount += moneyValue + (GameManager.difficulty * 50);
				GameObject.Find ("txtMoney").GetComponent<Text> ().text = GameObject.Find ("Mission").GetComponent<Mission> ().moneyAmount.ToString ();
			}
			
			if (pickupElement == PickupType.Health) {
				// At exactly 100 energy nothing is consumed and a "txt_yourhealth" message
				// appears. Collider and sprite stay on, so the pickup can be collected later.
				if (jMovement.characterEnergy == 100) {
					markForDestruction = false;
					GameObject floatingText = Instantiate (Resources.Load<GameObject> ("markers/InstaText"), transform.position, transform.rotation) as GameObject;
					floatingText.GetComponentInChildren<Text> ().text = localizationService.GetString (GameManager.gameLanguage, "txt_yourhealth");
				} else {
					// Handle the Pickup
					gameObject.GetComponent<BoxCollider> ().enabled = false;
					gameObject.GetComponent<SpriteRenderer> ().enabled = false;
					gameObject.GetComponent<AudioSource> ().Play ();
					// Adds 20 and then clamps to 100; for example, 90 becomes 110 and then 100.
					quantityValue = 20;
					jMovement.characterEnergy = jMovement.characterEnergy + 20;
					if (jMovement.characterEnergy > 100) {
						jMovement.characterEnergy = 100;
					}
					//		Update the Character GUI
					if (GameObject.Find ("face_placeholder" + jMovement.playerId) != null) {
						GameObject.Find ("txtEnergy" + jMovement.playerId).GetComponent<Text> ().text = jMovement.characterEnergy.ToString () + "%";
						// The bar is 0.4 units wide per energy point: 100 gives 40, and 55 gives
						// 22.
						GameObject.Find ("energy_bar" + jMovement.playerId).GetComponent<RectTransform> ().sizeDelta = new Vector2 (0.4f * jMovement.characterEnergy, 5);
					}
					if (jMovement.characterEnergy < 50) {
						healthPercent = jMovement.characterEnergy / 50f;
					}
					//Mark health pickup for destruction
					markForDestruction = true;
				}
				
			}
			if (pickupElement == PickupType.Grenade) {
				markForDestruction = true;
				// Handle the Pickup
				gameObject.GetComponent<BoxCollider> ().enabled = false;
				gameObject.GetComponent<SpriteRenderer> ().enabled = false;
				gameObject.GetComponent<AudioSource> ().Play ();
				quantityValue = 1;
				// Adds one grenade, capped at 99, before CountGrenades runs on the new count.
				jMovement.bombQuantity++;
				if (jMovement.bombQuantity > 99) {
					jMovement.bombQuantity = 99;
				}
				jMovement.CountGrenades ();
				if (GameObject.Find ("face_placeholder" + jMovement.playerId) != null) {
					GameObject.Find ("txtGrenade" + jMovement.playerId).GetComponent<Text> ().text = jMovement.bombQuantity.ToString ();
				}
			}
			
			//Mark pickup for destruction
			
			if (markForDestruction == true) {
				// The delay keeps the object for 2 seconds after its collider and sprite are off,
				// so its AudioSource keeps playing until then.
				Destroy (gameObject, 2);
			}
		}

		//Nützliche Einsammelobjekte
		if (other.gameObject.tag == "Player" && other.gameObject.GetComponent<CharacterMovement> () != null) {
			CharacterMovement characterScript = other.gameObject.GetComponent <CharacterMovement> ();
			CharacterShoot characterShootScript = other.gameObject.GetComponent <CharacterShoot> ();
						
			if (pickupElement != PickupType.Health) {
				// Every pickup type except Health pays here, undefined included. For example,
				// moneyValue 0 at difficulty 1 still adds 50.
				GameObject.Find ("Mission").GetComponent<Mission> ().moneyAmount += moneyValue + (GameManager.difficulty * 50);
				GameObject.Find ("txtMoney").GetComponent<Text> ().text = GameObject.Find ("Mission").GetComponent<Mission> ().moneyAmount.ToString ();
			}
						
			//AmmoCollection
			if (pickupElement.ToString ().Contains ("Ammo")) {
				markForDestruction = true;
				// Strips the 4-character "Ammo" prefix: AmmoN17 becomes "N17", which is compared
				// with inventory names such as "WeaponN17".
				string weaponPickupName = pickupElement.ToString ().Substring (4);
				gameObject.GetComponent<BoxCollider> ().enabled = false;
				gameObject.GetComponent<SpriteRenderer> ().enabled = false;
				gameObject.GetComponent<AudioSource> ().Play ();
				
				// The loop checks the whole inventory, so each entry whose name matches gets the
				// 50 rounds.
				for (int i = 0; i < characterScript.weaponInventory.Length; i++) {
					if (characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().name == "Weapon" + weaponPickupName) {
						//Munitionsvariablen mit entsprechenden Ammo-Pickup füllen. Gerade nur 50
						quantityValue = 50;
						// Ammo is capped at 999; for example, 980 + 50 gives 1030, which becomes
						// 999.
						characterScript.weaponInventory[i].GetComponent<WeaponProperties>().ammoQuantity += 50;
						if(characterScript.weaponInventory[i].GetComponent<WeaponProperties>().ammoQuantity > 999){
							characterScript.weaponInventory[i].GetComponent<WeaponProperties>().ammoQuantity = 999;
						}
						
						// Update the player GUI
						if ((characterScript.weapon == pickupElement.ToString().Substring(4)) && (GameObject.Find ("face_placeholder" + other.gameObject.GetComponent <CharacterMovement> ().playerId) != null)) {
							// The ammo text changes only when the player is holding this weapon
							// and a HUD exists for their id.
							GameObject.Find ("txtAmmo" + other.gameObject.GetComponent <CharacterMovement> ().playerId).GetComponent<Text> ().text = characterScript.weaponInventory[i].GetComponent<WeaponProperties>().ammoQuantity.ToString();
						}
					}
				}
			}
						
			//Gesundheit
			if (pickupElement == PickupType.Health) {
				// Same rule as the jeep branch: at exactly 100 energy nothing is consumed and only
				// the message appears.
				if (characterScript.characterEnergy == 100) {
					markForDestruction = false;
					GameObject floatingText = Instantiate (Resources.Load<GameObject> ("markers/InstaText"), transform.position, transform.rotation) as GameObject;
					floatingText.GetComponentInChildren<Text> ().text = localizationService.GetString (GameManager.gameLanguage, "txt_yourhealth");
				} else {
					// Handle the Pickup
					gameObject.GetComponent<BoxCollider> ().enabled = false;
					gameObject.GetComponent<SpriteRenderer> ().enabled = false;
					gameObject.GetComponent<AudioSource> ().Play ();
					quantityValue = 20;
					characterScript.characterEnergy = characterScript.characterEnergy + 20;
					if (characterScript.characterEnergy > 100) {
						characterScript.characterEnergy = 100;
					}
					//		Update the Character GUI
					if (GameObject.Find ("face_placeholder" + other.gameObject.GetComponent <CharacterMovement> ().playerId) != null) {
						GameObject.Find ("txtEnergy" + other.gameObject.GetComponent <CharacterMovement> ().playerId).GetComponent<Text> ().text = characterScript.characterEnergy.ToString () + "%";
						GameObject.Find ("energy_bar" + other.gameObject.GetComponent <CharacterMovement> ().playerId).GetComponent<RectTransform> ().sizeDelta = new Vector2 (0.4f * characterScript.characterEnergy, 5);
					}
					if (characterScript.characterEnergy < 50) {
						healthPercent = characterScript.characterEnergy / 50f;
					}
					//Mark health pickup for destruction
					markForDestruction = true;
				}
				
			}
			
			//Granate
			if (pickupElement == PickupType.Grenade) {
				markForDestruction = true;
				// Handle the Pickup
				gameObject.GetComponent<BoxCollider> ().enabled = false;
				gameObject.GetComponent<SpriteRenderer> ().enabled = false;
				gameObject.GetComponent<AudioSource> ().Play ();
				quantityValue = 1;
				// The grenade count lives on CharacterShoot rather than CharacterMovement; it is
				// capped at 99.
				characterShootScript.bombQuantity++;
				if (characterShootScript.bombQuantity > 99) {
					characterShootScript.bombQuantity = 99;
				}
				characterShootScript.CountGrenades ();
				if (GameObject.Find ("face_placeholder" + other.gameObject.GetComponent <CharacterMovement> ().playerId) != null) {
					GameObject.Find ("txtGrenade" + other.gameObject.GetComponent <CharacterMovement> ().playerId).GetComponent<Text> ().text = characterShootScript.bombQuantity.ToString ();
				}
			}
			
			//Weapons
			if (pickupElement == PickupType.Uk46 || pickupElement == PickupType.N17 || pickupElement == PickupType.OUG
			    || pickupElement == PickupType.Pistol || pickupElement == PickupType.Silencer || pickupElement == PickupType.RPG || pickupElement == PickupType.Flamethrower || pickupElement == PickupType.Beamer) {
				// Weapon names are compared without a prefix, so "Uk46" matches "WeaponUk46".
				markForDestruction = true;
				string weaponPickupName = pickupElement.ToString ();
				
				for (int i = 0; i < characterScript.weaponInventory.Length; i++) {
					if (characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().name == "Weapon" + weaponPickupName) {
						//Falls es die Waffe in der Ausrüstung noch nicht gegeben hat:
						if (characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().weaponUnlocked == false) {
							// A locked weapon is unlocked, made the current index and equipped at
							// once. An already unlocked weapon only adds ammo.
							characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().weaponUnlocked = true;
							//Freischalten der Waffe im Index-Arsenal
							characterScript.weaponIndex = i;
							//und auch direkt ausrüsten
							characterScript.ChangeWeapon (weaponPickupName);
						}
						// Handle the Pickup
						gameObject.GetComponent<BoxCollider> ().enabled = false;
						gameObject.GetComponent<SpriteRenderer> ().enabled = false;
						gameObject.GetComponent<AudioSource> ().Play ();
						//Munitionsvariablen mit entsprechenden Ammo-Pickup füllen. Gerade nur 30 bei allen Waffen. Für die RPG 5
						if (weaponPickupName != "RPG") {
							quantityValue = 30;
							characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().ammoQuantity += 30;
						}else {
							quantityValue = 5;
							characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().ammoQuantity += 5;
						}
						if (characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().ammoQuantity > 999) {
							characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().ammoQuantity = 999;
						}
						// Update the player GUI
						if (characterScript.weapon == pickupElement.ToString () && GameObject.Find ("face_placeholder" + other.gameObject.GetComponent <CharacterMovement> ().playerId.ToString ()) != null) {
							GameObject.Find ("txtAmmo" + other.gameObject.GetComponent <CharacterMovement> ().playerId).GetComponent<Text> ().text = characterScript.weaponInventory [i].GetComponent<WeaponProperties> ().ammoQuantity.ToString ();
						}
					}
				}
			}
						
			// Consumed without any effect; quantityValue 0 makes the floating text below keep the
			// prefab's own text.
			if (pickupElement == PickupType.undefined) {
				markForDestruction = true;
				// Handle the Pickup
				gameObject.GetComponent<AudioSource> ().Play ();
				gameObject.GetComponent<BoxCollider> ().enabled = false;
				gameObject.GetComponent<SpriteRenderer> ().enabled = false;
				quantityValue = 0;
			}
			
			//Check if pickup is part of a group objective
			if (gameObject.GetComponent<GroupObjective> () != null) {
				// Runs for every player pickup that carries a GroupObjective, alongside any effect
				// above.
				gameObject.GetComponent<GroupObjective> ().SendGroupObjective ();
			}
			
			//Check if pickup is an objective itself
			if (gameObject.GetComponent<Objective> () != null) {
				//			We tell the mission that the objective has been finished.
				GameObject.Find ("Mission").GetComponent<Mission> ().objectiveFinished [gameObject.GetComponent<Objective> ().objectiveID] = true;
				// The objective's flag is set before CheckMissionCompletion runs, and this
				// object's name is passed to it.
				GameObject.Find ("Mission").GetComponent<Mission> ().CheckMissionCompletion (gameObject.name);
				//			We make the objective's marker invisible
				if (gameObject.GetComponentInChildren<SpriteRenderer> () != null) {
					// GetComponentInChildren also checks this object itself first, so the pickup's
					// own SpriteRenderer can be the one disabled.
					gameObject.GetComponentInChildren<SpriteRenderer> ().enabled = false;
				}
				//			Additional: We create a floating text that tells the player, that he collected the item successfully		
				GameObject floatingText = Instantiate (Resources.Load<GameObject> ("markers/InstaText"), transform.position, transform.rotation) as GameObject;
				// The text joins two localized strings: the objective type's name as a key, then
				// the objective's alias.
				floatingText.GetComponentInChildren<Text> ().text = localizationService.GetString (GameManager.gameLanguage, gameObject.GetComponent<Objective> ().missionObjective.ToString ()) + " " + localizationService.GetString (GameManager.gameLanguage, gameObject.GetComponent<Objective> ().alias);
			} else {
				//			Not an objective? Then tell the player what he got with a floating text
				GameObject floatingText = Instantiate (Resources.Load<GameObject> ("markers/InstaText"), transform.position, transform.rotation) as GameObject;
				//			We don't show empty pickups			
				if (quantityValue > 0) {
					// Uses the enum name as the localization key; for example, a non-full health
					// pickup shows the localized "Health" followed by ": +20".
					floatingText.GetComponentInChildren<Text> ().text = localizationService.GetString (GameManager.gameLanguage, pickupElement.ToString ()) + ": +" + quantityValue.ToString ();
				}
			}
						
			//Mark pickup for destruction
						
			if (markForDestruction == true) {
				// Health at full energy leaves the flag false, so such a pickup is not destroyed.
				Destroy (gameObject, 2);
			}
		}
	}
}
