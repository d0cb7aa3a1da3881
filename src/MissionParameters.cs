/*
 * Holds the per-mission settings stored in "missions/MissionParameters" plus the level number.
 * Mission reads missionAmbient, missionName and missionID from it. The weapon entries, starting
 * weapon and grenade and special-weapon counts are also kept here for the mission.
 */
using UnityEngine;
using System;

public class MissionParameters : MonoBehaviour
{
    /// <summary>
    /// Serializable so each weapon's name, unlock flag and ammo count can be edited in the
    /// Inspector.
    /// </summary>
    [Serializable]
    public class Weapon
    {
        public string wName;
        public bool wUnlocked;
        public int wAmmoQuantity;
    }

    [Header("Basic parameters")]
    public int missionID;
    public string missionName;
    public string missionDescription;
    public MissionAmbient missionAmbient;

    [Header("Weapon parameters")]
    public Weapon[] weaponItem;

    public StartingWeapon startingWeapon;

    public int grenadeQuantity;

    public SpecialWeapon specialWeapon;
    public int specialWeaponQuantity;


    public enum MissionAmbient
    {
        Nature = 0,
        Urban = 1
    }

    public enum SpecialWeapon
    {
        None = 0,
        Dynamite = 1,
        Sniper = 2
    }

    public enum StartingWeapon
    {
        Knife = 0,
        Pistol = 1,
        Silencer = 2,
        Uk46 = 3,
        N17 = 4,
        OUG = 5,
        RPG = 6,
        Flamethrower = 7,
        Beamer = 8
    }
}
