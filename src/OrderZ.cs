using UnityEngine;
using System.Collections;

/// <summary>
/// Sets a sprite's sorting order from its world y position so lower sprites can draw in front.
/// </summary>
public class OrderZ : MonoBehaviour {

	public bool objectVisible;
	public int zOrder;

	// Use this for initialization
	void Start () {
		//Z-Sorting-Layer aus der Y-Position des Objektes ermitteln. Dabei sorgen wir dafür, dass Objekte im unteren Teil der Kamera ful vor den entsprechenden Objekten im oberen Teil liegen
		//Übrigens: die Werte dürfen nicht negativ sein, nicht den 16 Bit Integer-Wert ergeben.
		zOrder = Mathf.Abs((int)(gameObject.transform.position.y/22));
		//Wenn das Objekt einen Sprite mit entsprechenden SpriteRenderer Komponente hat, dann sorgen wir gleich nach dem Instanziierung dafür, dass das Z-Layer angewendet wird
		if (gameObject.GetComponent<SpriteRenderer>() != null){
			gameObject.GetComponent<SpriteRenderer>().sortingOrder = zOrder;
		}

		//Start Update Cycle
		StartCoroutine (UpdateCycle ());
	}

	/// <summary>
	/// Re-sorts every 0.5 seconds: characters always, child sprites of a visible enemy soldier only
	/// while on screen.
	/// </summary>
	public IEnumerator UpdateCycle(){
		//Charaktere sind standardmäßig aktiv..oder ihre Soldaten
		if (gameObject.tag == "character") {
			SortZ ();
		}
		if (objectVisible) {
			if (transform.parent != null) {
				if (transform.parent.gameObject.tag == "enemy_soldier") {
					if (transform.parent.GetComponent<EnemyMovement> ().enemyVisible) {
						SortZ ();
					}
				}
			}
		}
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (UpdateCycle ());
	}

	/// <summary>
	/// Assumes a parent exists; a "character" without a parent fails at the parent tag check.
	/// </summary>
	public void SortZ(){
		//dabei aber unwichtige Sprites aussortieren
		if (gameObject.GetComponent<SpriteRenderer> ().enabled == true) {
			//Soldaten haben in der Z-Order sorgfältig gesorgt werden.
			if (transform.parent.gameObject.tag == "enemy_soldier") {
				if (!(transform.parent.gameObject.GetComponent<EnemyMovement> ().onHeight)) {
					zOrder = Mathf.Abs ((int)(gameObject.transform.position.y / 22));
				}
			}
			// Enemies standing on height get a fixed order of 103 so they draw above ground
			// objects regardless of y.
			if (transform.parent.gameObject.tag == "enemy_soldier" && transform.parent.gameObject.GetComponent<EnemyMovement> ().onHeight) {
				zOrder = 103;
			}
			// Characters always recompute from y, overriding the soldier rules above.
			if (gameObject.tag == "character") { //decals sollten nicht vom character layer überschrieben werden
				zOrder = Mathf.Abs ((int)(gameObject.transform.position.y / 22));
			}

			gameObject.GetComponent<SpriteRenderer> ().sortingOrder = zOrder;
		}
	}
	//Die einzige von Unity unterstützten Statusnachrichten des Sichtbarkeits von Objekten kann hier ebenfalls verwendet werden.
	//Wenn die Objekte unsichtbar werden, überprüfen wir diese Objekte nicht mehr in der Update-Funktion, da es une H,och viel Rechenleistung kostet.
	void OnBecameVisible () {
		objectVisible = true;
	}


	void OnBecameInvisible() {
		objectVisible = false;
	}
}
