using UnityEngine;

namespace MELNEDOR
{
	/// <summary>
	/// The minimap: it follows its target (the mission's camera target), keeping its own z.
	/// </summary>
	public class Map : MonoBehaviour
	{
		public Transform target;

		void LateUpdate()
		{
			if (target != null)
			{
				transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
			}
		}
	}
}
