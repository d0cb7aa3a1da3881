// Stand-in for Unity Standard Assets' 2D camera follow script (UnityStandardAssets._2D): the camera
// eases toward its target, keeping its own z.
using UnityEngine;

namespace UnityStandardAssets._2D
{
	public class Camera2DFollow : MonoBehaviour
	{
		public Transform target;
		public float damping = 1;

		void LateUpdate()
		{
			if (target == null)
				return;
			Vector3 goal = new Vector3(target.position.x, target.position.y, transform.position.z);
			transform.position = Vector3.Lerp(transform.position, goal, damping <= 0 ? 1 : Time.deltaTime / damping);
		}
	}
}
