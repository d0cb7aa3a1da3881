/*
 * Tutorial trigger whose completion is stored in PlayerPrefs as 1 under "tutorial" plus
 * tutorialId. A plain trigger completes when the player enters; knife or gun targets complete only
 * when hit by a stab or bullet clone, then play a recoil effect and destroy themselves. Completing
 * a mandatory tutorial asks the linked TutBlock to recheck, and the hint prefab shows only while
 * the player stays inside.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {
	public bool mandatoryTutorial;
	public TutBlock blockObject;
	public bool toDestroyByKnife;
	public bool toDestroyByGun;
	public int tutorialId;
	public SpriteRenderer tutSprite;
	public GameObject tutPrefab;
	public GameObject tutArrow;

	void Start(){
		// Seeds a missing key with 0; targets already completed are destroyed at scene start, and
		// the block and arrow are refreshed.
		if (!PlayerPrefs.HasKey ("tutorial" + tutorialId.ToString ())) {
			PlayerPrefs.SetInt ("tutorial" + tutorialId.ToString (), 0);
		}
		if (toDestroyByKnife && PlayerPrefs.GetInt ("tutorial" + tutorialId.ToString ()) == 1) {
			Destroy (gameObject);
		}
		if (toDestroyByGun && PlayerPrefs.GetInt ("tutorial" + tutorialId.ToString ()) == 1) {
			Destroy (gameObject);
		}
		if(mandatoryTutorial && blockObject != null){
			blockObject.CheckTutorialCompletion();
		}
		if (PlayerPrefs.GetInt ("tutorial" + tutorialId.ToString ()) == 1 && tutArrow != null) {
			Destroy (tutArrow);
		}
	}

	void OnTriggerEnter(Collider other){
		// Targets are excluded so walking into them does not count as completion.
		if (other.gameObject.tag == "Player" && !toDestroyByKnife && !toDestroyByGun) {
			PlayerPrefs.SetInt ("tutorial" + tutorialId.ToString (), 1);
			if(mandatoryTutorial && blockObject != null){
				if(tutArrow != null){
					Destroy (tutArrow);
				}
				blockObject.CheckTutorialCompletion();
			}
		}
		// Matched by clone name, so only instances of prefabs named stab or bullet count; turret
		// shots, renamed enemybullet(Clone), do not match.
		if (other.gameObject.name == "stab(Clone)" && toDestroyByKnife) {
			GameObject knifeSFX = Instantiate (GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
			knifeSFX.GetComponent<SFXObject> ().OnPlaySound ("recoil", 3f);
			GameObject recoil = Resources.Load<GameObject> ("bullets_explosions/recoil");
			GameObject recoilCreated = Instantiate (recoil, transform.position, transform.rotation) as GameObject;
			PlayerPrefs.SetInt ("tutorial" + tutorialId.ToString (), 1);
			if(mandatoryTutorial && blockObject != null){
				if(tutArrow != null){
					Destroy (tutArrow);
				}
				blockObject.CheckTutorialCompletion();
			}
			Destroy (gameObject, 0.5f);
		}
		if (other.gameObject.name == "bullet(Clone)" && toDestroyByGun) {
			GameObject gunSFX = Instantiate (GameObject.Find ("sfx_object"), transform.position, transform.rotation) as GameObject;
			gunSFX.GetComponent<SFXObject> ().OnPlaySound ("recoil", 3f);
			GameObject recoil = Resources.Load<GameObject> ("bullets_explosions/recoil");
			GameObject recoilCreated = Instantiate (recoil, transform.position, transform.rotation) as GameObject;
			PlayerPrefs.SetInt ("tutorial" + tutorialId.ToString (), 1);
			if(mandatoryTutorial && blockObject != null){
				if(tutArrow != null){
					Destroy (tutArrow);
				}
				blockObject.CheckTutorialCompletion();
			}
			Destroy (gameObject, 0.5f);
		}
	}

	/// <summary>
	/// OnTriggerStay sets the prefab active every physics step while the player is inside, and
	/// OnTriggerExit hides it.
	/// </summary>
	void OnTriggerStay(Collider other){
		if(other.gameObject.tag == "Player"){
			tutPrefab.SetActive(true);
		}
	}

	void OnTriggerExit(Collider other){
		if(other.gameObject.tag == "Player"){
			tutPrefab.SetActive(false);
		}
	}
}
