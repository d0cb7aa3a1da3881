/*
 * Barrier that removes itself once its linked pair of tutorials is saved as complete in
 * PlayerPrefs, and otherwise shows a hint text marker when the player bumps into it.
 */
using UnityEngine;

public class TutBlock : MonoBehaviour
{
    public int tutBlockId;

    void Start()
    {
        CheckTutorialCompletion();
    }    

    public void CheckTutorialCompletion()
    {
        // The object's name picks the tutorials: tut_block_1 needs tutorial1 and tutorial2,
        // tut_block_2 needs tutorial4 and tutorial5.
        if (gameObject.name == "tut_block_1" 
            && PlayerPrefs.GetInt("tutorial1") == 1 
            && PlayerPrefs.GetInt("tutorial2") == 1)
        {
            Destroy(gameObject);
        }
        if (gameObject.name == "tut_block_2"
            && PlayerPrefs.GetInt("tutorial4") == 1
            && PlayerPrefs.GetInt("tutorial5") == 1)
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player")
        {
            GameObject tutMarker = Instantiate(Resources.Load<GameObject>("markers/InstaText"), 
                transform.position, transform.rotation) as GameObject;
            tutMarker.GetComponentInChildren<UnityEngine.UI.Text>().text = "Check/solve the tutorials";
        }
    }
}
