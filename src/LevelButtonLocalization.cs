/*
 * Labels a level button at Start with the localized txt_level string for the current language, a
 * space and lvlNo, so lvlNo 3 appends " 3".
 */
using UnityEngine;

public class LevelButtonLocalization : MonoBehaviour {

	public int lvlNo = 0;

	// Use this for initialization
	void Start () {

		Localization lcl = Resources.Load<GameObject> ("localization/LocalizationContainer").GetComponent<Localization> ();

		gameObject.GetComponent<UnityEngine.UI.Text> ().text = lcl.GetString(GameManager.gameLanguage, "txt_level") + " " + lvlNo;

	}
}
