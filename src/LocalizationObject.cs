/*
 * Keeps a UI Text or TextMesh on the same object in the current game language. Awake loads the
 * shared localization container, Start caches the text components and fills them once, and each
 * "language changed" message received while enabled fills them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationObject : MonoBehaviour {

	public string localizationKey;

	public Text localizationText;
	public TextMesh localizationTextMesh;

	public GameObject _localizationObject;

	void OnEnable()
	{
		Messenger.AddListener ("language changed", Localize);
		Messenger.MarkAsPermanent ("language changed");
	}
	
	//Clean up the listener when disabled
	void OnDisable()
	{
		Messenger.RemoveListener ("language changed", Localize);
	}

	void Awake()
	{
		_localizationObject = (GameObject)Resources.Load ("localization/LocalizationContainer");
	}

	void Start () 
	{
		if(this.gameObject.GetComponent<Text>() != null)
		{
			localizationText = this.gameObject.GetComponent<Text>();
		}

		if(this.gameObject.GetComponent<TextMesh>() != null)
		{
			localizationTextMesh = this.gameObject.GetComponent<TextMesh>();
		}

		Localize ();
	}

	public void Localize () 
	{
		if(this.gameObject.GetComponent<Text>() != null)
		{
			// Literal NEWLINE tokens in the looked-up string become line breaks, so one stored
			// string can span several lines.
			localizationText.text = _localizationObject.GetComponent<Localization>().GetString(GameManager.gameLanguage,localizationKey).Replace("NEWLINE","\n");
		}

		if(this.gameObject.GetComponent<TextMesh>() != null)
		{
			localizationTextMesh.text = _localizationObject.GetComponent<Localization>().GetString(GameManager.gameLanguage,localizationKey).Replace("NEWLINE","\n");
		}
	}
}
