using UnityEngine;

// hide/show a chunk of the stage when it's out of camera view for optimization purposes

public class ChunkController : MonoBehaviour {
	public GameObject[] chunkToHide;
	// Use this for initialization
	void Start () {
		// disable all chunks
		if (chunkToHide.Length > 0)
		{
			for (int i = 0; i < chunkToHide.Length; i++)
			{
				if (chunkToHide[i] != null)
				{
					chunkToHide[i].SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Matches only an object named exactly Main Camera, which needs a collider for these trigger
	/// events to fire.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.name == "Main Camera" && chunkToHide.Length > 0)
		{
			for (int i = 0; i < chunkToHide.Length; i++)
			{
				if (chunkToHide[i] != null)
				{
					chunkToHide[i].SetActive(true);
				}
			}
		}	
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.name == "Main Camera" && chunkToHide.Length > 0)
		{
			for (int i = 0; i < chunkToHide.Length; i++)
			{
				if (chunkToHide[i] != null)
				{
					chunkToHide[i].SetActive(false);
				}
			}
		}	
	}
}
