/*
 * On every networked copy of a player except the one this client controls, turns off the listed
 * behaviours, so only the local player runs them.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkPlayerSetup : NetworkBehaviour {

    [SerializeField]
    Behaviour[] componentsToDisable;

	// Use this for initialization
	void Start ()
    {
	    if(!isLocalPlayer)
        {
            for(int i = 0; i < componentsToDisable.Length; i++)
            {
                componentsToDisable[i].enabled = false;
            }
        }
	}
}
