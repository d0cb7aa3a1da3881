/*
 * Reveals typeText one character at a time in the attached UI Text, spread evenly over typeTime
 * seconds; inTyping makes repeat calls do nothing until the current run ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextTyper : MonoBehaviour
{
    public string typeText;
    public float typeTime;

    private Text textObject;
    private bool inTyping;


    void Start()
    {
        textObject = GetComponent<Text>();
        inTyping = false;
    }

	public void OnTypeText() {
        if (!inTyping)
        {
            StartCoroutine(TypeText());
        }
    }

    IEnumerator TypeText()
    {
        inTyping = true;
        textObject.text = string.Empty;
        // E.g. 2 seconds over 10 characters waits 0.2 s per letter.
        float waitLetter = typeTime / typeText.Length;

        for (int i=0; i<typeText.Length; i++)
        {
            yield return new WaitForSeconds(waitLetter);
            textObject.text += typeText[i];
        }

        inTyping = false;
    }
}
