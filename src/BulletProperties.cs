using UnityEngine;

/// <summary>
/// Carried by every bullet, stab and bomb: who fired it (a player id; enemies leave the prefab's
/// value), the damage it does and the direction it was fired in ("up", "down", "left", "right").
/// </summary>
public class BulletProperties : MonoBehaviour
{
	public int shooterId;
	public int dmgBullet;
	public string bulletDirection;
}
