/*
 * Describes one weapon attached under a character and, at start, finds its slot in the parent's
 * CharacterMovement weaponInventory by matching names.
 */
using UnityEngine;

public class WeaponProperties : MonoBehaviour {

	public enum WeaponAmmo { stab, bullet_Pistol, bullet_Ak46, bullet_N17, bullet_OUG, missile, flame, beam }
	public WeaponAmmo weaponAmmo;
	public string weaponName;
	public bool weaponUnlocked;
	public Sprite weaponIcon;
	public int weaponIndex;
	public int ammoQuantity;

	public enum GunfireObject { Knife, Standard, Rocket, Fuel, Laser }
	public GunfireObject gunfireObject;

	public float shootRate;
	public float shootForce;
	public int bulletDamage;
	public float pitch;
	public float bulletDispersionAmount;

	void Start () {
		GameObject char_group = transform.parent.gameObject;
		// Drops the first six characters of the name, so WeaponPistol gives Pistol; weaponIndex
		// becomes the last inventory entry named "Weapon" plus that suffix, and keeps its set
		// value with no match.
		weaponName = gameObject.name.Substring (6);
		for (int i = 0; i < char_group.GetComponent<CharacterMovement> ().weaponInventory.Length; i++) {
			if (char_group.GetComponent<CharacterMovement> ().weaponInventory [i].name == "Weapon" + weaponName) {
				weaponIndex = i;
			}
		}
	}
}
