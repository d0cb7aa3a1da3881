/*
 * Plays one sound from a throwaway object and then destroys it. OnPlaySound maps a string key to
 * one of the clips on the AudioSource, and PlaySound starts playback. Interface sounds, gunfire
 * and the two heroes' hit and death sounds play on the next frame at their current pitch. All
 * other keys, including unknown ones, wait a random 0.05 to 0.2 s and play at a random pitch
 * between 0.8 and 1. Callers such as PropLife instantiate a copy of a scene sfx_object before
 * calling, because the object destroys itself after the given duration.
 */
using UnityEngine;
using System.Collections;

public class SFXObject : MonoBehaviour
{
	public AudioClip seanHit;
	public AudioClip emmaHit;
	public AudioClip enemyHit;
	public AudioClip seanDie;
	public AudioClip emmaDie;
	public AudioClip enemyDie;
	public AudioClip grenadeExplosion;
	public AudioClip dynamiteExplosion;
	public AudioClip singleShot;
	public AudioClip missile;
	public AudioClip rafale;
	public AudioClip swoosh;
	public AudioClip reload;
	public AudioClip tick;
	public AudioClip click;
	public AudioClip mmenu_navigate;
	public AudioClip robot_hit;
	public AudioClip robot_die;
	public AudioClip grenadeWhistle;
	public AudioClip cheer;
	public AudioClip football;
	public AudioClip laser;
	public AudioClip halloween;

	public float rndDelay;
	public float rndPitch;

	public void OnPlaySound(string _clip, float _duration)
	{
		// Each key is checked separately. A key that matches none leaves whatever clip the
		// AudioSource already held.
		if (_clip == "seanhit")
		{
			gameObject.GetComponent<AudioSource>().clip = seanHit;
		}

		if (_clip == "seandie")
		{
			gameObject.GetComponent<AudioSource>().clip = seanDie;
		}

		if (_clip == "enemyhit")
		{
			gameObject.GetComponent<AudioSource>().clip = enemyHit;
		}

		if (_clip == "enemydie")
		{
			gameObject.GetComponent<AudioSource>().clip = enemyDie;
		}

		if (_clip == "emmahit")
		{
			gameObject.GetComponent<AudioSource>().clip = emmaHit;
		}

		if (_clip == "emmadie")
		{
			gameObject.GetComponent<AudioSource>().clip = emmaDie;
		}

		if (_clip == "grenade")
		{
			gameObject.GetComponent<AudioSource>().clip = grenadeExplosion;
		}

		if (_clip == "grenade_whistle")
		{
			gameObject.GetComponent<AudioSource>().clip = grenadeWhistle;
		}

		if (_clip == "dynamite")
		{
			gameObject.GetComponent<AudioSource>().clip = dynamiteExplosion;
		}

		if (_clip == "shot")
		{
			gameObject.GetComponent<AudioSource>().clip = singleShot;
		}

		if (_clip == "missile")
		{
			gameObject.GetComponent<AudioSource>().clip = missile;
		}

		if (_clip == "rafale")
		{
			gameObject.GetComponent<AudioSource>().clip = rafale;
		}

		if (_clip == "swoosh")
		{
			gameObject.GetComponent<AudioSource>().clip = swoosh;
		}

		if (_clip == "reload")
		{
			gameObject.GetComponent<AudioSource>().clip = reload;
		}

		if (_clip == "tick") 
		{
			gameObject.GetComponent<AudioSource>().clip = tick;
		}

		if (_clip == "click") 
		{
			gameObject.GetComponent<AudioSource>().clip = click;
		}

		if (_clip == "mmenu_navigate") 
		{
			gameObject.GetComponent<AudioSource>().clip = mmenu_navigate;
		}
		if (_clip == "robot_hit")
		{
			gameObject.GetComponent<AudioSource>().clip = robot_hit;
		}


		if (_clip == "robot_die")
		{
			gameObject.GetComponent<AudioSource>().clip = robot_die;
		}

		if (_clip == "cheer") {
			gameObject.GetComponent<AudioSource> ().clip = cheer;
		} 

		if (_clip == "football") {
			gameObject.GetComponent<AudioSource> ().clip = football;
		} 

		if (_clip == "laser") {
			gameObject.GetComponent<AudioSource> ().clip = laser;
		}

		if (_clip == "halloween") {
			gameObject.GetComponent<AudioSource> ().clip = halloween;
		}

		StartCoroutine(PlaySound(_clip, _duration));

	}

	private IEnumerator PlaySound (string _clip, float _duration)
	{
		// The two conditions are exact complements, so exactly one branch runs.
		if (_clip == "rafale" || _clip == "shot" || _clip == "swoosh" || _clip == "tick" || _clip == "click" || _clip == "mmenu_navigate" || _clip == "reload" || 
			_clip == "missile" || _clip == "emmahit" || _clip == "emmadie" || _clip == "seanhit" || _clip == "seandie" || _clip == "halloween") 
		{
			// A zero-second wait still resumes on a later frame.
			yield return new WaitForSeconds(0f);
			gameObject.GetComponent<AudioSource>().Play();
			// The duration is counted from this call, so a value shorter than the clip cuts it
			// off.
			Destroy (gameObject, _duration);
		}

		if (_clip != "rafale" && _clip != "shot" && _clip != "swoosh" && _clip != "tick" && _clip != "click" && _clip != "mmenu_navigate" && _clip != "reload" && 
			_clip != "missile" && _clip != "emmahit" && _clip != "emmadie" && _clip != "seanhit" && _clip != "seandie" && _clip != "halloween")
		{
			// For example, the "grenade" key that PropLife sends with 3 s falls here. It starts
			// after up to 0.2 s, slightly lowered in pitch, and the object is removed 3 s after
			// playback begins.
			rndDelay = Random.Range(0.05f, 0.2f);
			rndPitch = Random.Range(0.8f, 1f);
			yield return new WaitForSeconds(rndDelay);
			gameObject.GetComponent<AudioSource>().pitch = rndPitch;
			gameObject.GetComponent<AudioSource>().Play();
			Destroy (gameObject, _duration);
		}
	}
}
