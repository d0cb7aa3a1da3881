/*
 * Moves a player who enters this trigger to a spot offset from the paired portal, then disables
 * both portals' box colliders for one second so the destination trigger cannot fire on arrival.
 */
using UnityEngine;
using System.Collections;

public class Teleport : MonoBehaviour {

	public bool teleportIn;
	public GameObject otherSide;

	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "Player") {
			if(otherSide.GetComponent<Teleport>().teleportIn) {
				// A receiving portal marked teleportIn places the player 28 units right and 28
				// down from it; otherwise only 28 right.
				other.gameObject.transform.position = new Vector3(otherSide.gameObject.transform.position.x+28, otherSide.gameObject.transform.position.y-28, other.gameObject.transform.position.z);
				StartCoroutine (DelayCollider(other, otherSide.GetComponent<BoxCollider>()));
			}
			else{
				other.gameObject.transform.position = new Vector3(otherSide.gameObject.transform.position.x+28, otherSide.gameObject.transform.position.y, other.gameObject.transform.position.z);
				StartCoroutine (DelayCollider(other, otherSide.GetComponent<BoxCollider>()));
			}
		}
	}

	public IEnumerator DelayCollider(Collider _other, Collider _otherSide) {
		gameObject.GetComponent<BoxCollider> ().enabled = false;
		_otherSide.enabled = false;
		yield return new WaitForSeconds (1f);
		gameObject.GetComponent<BoxCollider> ().enabled = true;
		_otherSide.enabled = true;
	}
}
