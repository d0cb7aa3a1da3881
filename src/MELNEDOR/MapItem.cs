using UnityEngine;

namespace MELNEDOR
{
	/// <summary>
	/// Marks an object to be shown on the minimap; the Mobile edition disables it.
	/// </summary>
	public class MapItem : MonoBehaviour
	{
	}
}
