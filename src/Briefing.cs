using UnityEngine;

/// <summary>
/// Briefing scene manager: the countdown flag shared by both player selectors, and the menu sounds,
/// played on a copy of sfx_object as the other menu managers do.
/// </summary>
public class Briefing : MonoBehaviour
{
	public bool counterStarted;

	public void OnPlayNavigateSound()
	{
		PlaySound("mmenu_navigate", 1f);
	}

	public void OnPlayConfirmSound()
	{
		PlaySound("click", 2f);
	}

	public void OnPlayTickSound()
	{
		PlaySound("tick", 0.3f);
	}

	void PlaySound(string _clip, float _duration)
	{
		GameObject _sfxObject = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		_sfxObject.name = this.gameObject.name + "_sfx_object";
		_sfxObject.GetComponent<AudioSource>().pitch = 1;
		_sfxObject.GetComponent<SFXObject>().OnPlaySound(_clip, _duration);
	}
}
