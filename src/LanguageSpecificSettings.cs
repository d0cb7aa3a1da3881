/*
 * Sets the font size and line spacing of the UI Text on the same object from
 * GameManager.gameLanguage at Start. The English values are written first as a default, so every
 * language except cn, including codes not listed, ends up with enSize and enSpacing. Only cn
 * switches to cnSize and cnSpacing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageSpecificSettings : MonoBehaviour {

	public int enSize;
	public float enSpacing;

	public int cnSize;
	public float cnSpacing;

	// Use this for initialization
	void Start () {

        SetTextProperties();
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetTextProperties()
	{

		gameObject.GetComponent<UnityEngine.UI.Text>().fontSize = enSize;
		gameObject.GetComponent<UnityEngine.UI.Text> ().lineSpacing = enSpacing;


		switch(GameManager.gameLanguage)
		{
		case "en":
			gameObject.GetComponent<UnityEngine.UI.Text>().fontSize = enSize;
			gameObject.GetComponent<UnityEngine.UI.Text> ().lineSpacing = enSpacing;
			break;
		case "de":
			break;
		case "es":
			break;
		case "it":
			break;
		case "fr":
			break;
		case "ru":
			break;
		case "jp":
			break;
		case "cn":
			gameObject.GetComponent<UnityEngine.UI.Text>().fontSize = cnSize;
			gameObject.GetComponent<UnityEngine.UI.Text> ().lineSpacing = cnSpacing;
			break;
		case "rs":
			break;

		}
	}

}
