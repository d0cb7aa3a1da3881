/*
 * Turns any collision into an explosion: it plays a sound, spawns the explosion effect and shakes
 * the camera, then damages objects in range found by tag. Enemies within 66 units die outright,
 * while props and players within 44 units take damage, with player damage rising with
 * GameManager.difficulty.
 */
using UnityEngine;

public class Missile : MonoBehaviour {

	void OnCollisionEnter(Collision other)
	{
		InstantiateExplosion ();
	}

	public void InstantiateExplosion()
	{
		//sound of explosion
		GameObject _sfxObject  = Instantiate(GameObject.Find("sfx_object"), transform.position, transform.rotation) as GameObject;
		_sfxObject.GetComponent<SFXObject>().OnPlaySound("grenade",3f);


		//explosion
		GameObject _explosionPrefab = (GameObject)Resources.Load ("bullets_explosions/grenade_explosion");		
		GameObject _explosion = Instantiate(_explosionPrefab, transform.position, transform.rotation) as GameObject;


		GameObject[] _enemies;
		_enemies =  GameObject.FindGameObjectsWithTag("enemy_soldier");

		//camera shake for the player
		if(GameObject.Find("CameraTarget") != null && GameManager.gameEdition != "Mobile" ) GameObject.Find("CameraTarget").GetComponent<CameraTarget>().OnShakeCamera(3);

		foreach(GameObject _enemy in _enemies)
		{
			if(Vector3.Distance(transform.position,_enemy.transform.position) < 66)
			{
				// Energy is zeroed and the hit marked explosive before EnemyDie runs, so both
				// values are already set when it is called.
				_enemy.GetComponent<EnemyMovement>().energy = 0;
				_enemy.GetComponent<EnemyMovement>().lastHit = "explosive";
				_enemy.GetComponent<EnemyMovement>().EnemyDie();

				GameObject _burningEnemyPrefab = (GameObject)Resources.Load ("bullets_explosions/burning_enemy_complete");		
				//if enemy not droid burn it
				if(!_enemy.name.Contains("wildcat") && !_enemy.name.Contains("drone") && !_enemy.name.Contains("spider") && !_enemy.name.Contains("pumpkin"))
				{
					GameObject _burningObject = Instantiate(_burningEnemyPrefab, _enemy.transform.position, transform.rotation) as GameObject;
				}
			}
		}

		GameObject[] _props;
		_props =  GameObject.FindGameObjectsWithTag("prop");	

		foreach(GameObject _prop in _props)
		{
			if(Vector3.Distance(transform.position,_prop.transform.position) < 44 && _prop != null)
			{
				//LIFE

				if(_prop.GetComponent<PropLife>() != null)
				{
					// Each prop loses a flat 50 energy per blast. The shake below starts only if
					// one is not already running, and DestroyCheck runs after the energy has been
					// lowered.
					_prop.GetComponent<PropLife>().energy = _prop.GetComponent<PropLife>().energy - 50;
				}

				if(_prop.GetComponent<PropLife>() != null && !_prop.GetComponent<PropLife>().isShaking  && GameManager.gameEdition != "Mobile" )
				{
					StartCoroutine(_prop.GetComponent<PropLife>().ShakeProp());
				}

				//alternative 
				if(_prop.GetComponent<PropLife>() != null)
				{
					_prop.GetComponent<PropLife>().DestroyCheck();
				}
			}
		}

		GameObject[] _players;
		_players = GameObject.FindGameObjectsWithTag("Player");

		foreach(GameObject _player in _players)
		{
			if(Vector3.Distance(transform.position,_player.transform.position) < 44)
			{
				// Damage is 10 + 20 × difficulty, so difficulty 0 costs 10 energy and difficulty 2
				// costs 50.
				_player.GetComponent<CharacterMovement>().characterEnergy = _player.GetComponent<CharacterMovement>().characterEnergy - (10 + (20*GameManager.difficulty));
				_player.GetComponent<CharacterMovement>().lastHit = "explosive";
				_player.GetComponent<CharacterMovement>().OnHit();

				// The death check runs after the energy has been lowered and the hit handled.
				_player.GetComponent<CharacterMovement>().OnCheckDeath();
			}
		}
	}
}
