/*
 * Moves an object along x at 50 units/s. Update sets that velocity every frame during the mission
 * state and zeroes it in any other state, and JetSequence sets the same velocity once at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class JetMove : MonoBehaviour {

    // Use this for initialization
    void Start () {
        StartCoroutine(JetSequence());
	}
	
	// Update is called once per frame
	void Update () {

        if (GameManager.gameState == GameManager.GameState.mission)
        {
            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(50f, 0f, 0f);
        }
        else
        {
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    IEnumerator JetSequence()
    {
        gameObject.GetComponent<Rigidbody>().velocity = new Vector3(50f, 0f, 0f);

        yield return new WaitForSeconds(5f);

    }
}
