/*
 * Drives startup. Start flags GameManager as coming from the splash, enters the splash state and
 * launches SplashSequence. SplashSequence calls OnFirstStart, waits one second, then either runs
 * FadeIn or loads the "intro" scene at once. FadeIn waits 3.7 more seconds, sets
 * GameManager.gameLanguage, then loads the same scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Steamworks;
using UnityEngine.UI;

public class SplashManager : MonoBehaviour
{
    public bool showSplash;
    // Use this for initialization
    void Start()
    {
        GameManager.fromSplash = true;
        GameManager.OnChangeGameState(GameManager.GameState.splash);
        StartCoroutine(SplashSequence());
    }

    IEnumerator SplashSequence()
    {
        GameManager.OnFirstStart();

        yield return new WaitForSeconds(1f);

        if (showSplash)
        {
            // Started by name, so this string must match the FadeIn method name.
            StartCoroutine("FadeIn");
        }
        else
        {
            // This path skips ChooseLanguage and leaves gameLanguage as it was.
            LoadMainMenu();
        }
    }

    IEnumerator FadeIn()
    {
        yield return new WaitForSeconds(3.7f);
        ChooseLanguage();
        LoadMainMenu();
    }

    void LoadMainMenu()
    {
        SceneManager.LoadScene("intro");
    }

    public void ChooseLanguage()
    {
        if (GameManager.gameEdition == "Mobile")
        {
            if (PlayerPrefs.HasKey("game_language"))
            {
                GameManager.gameLanguage = PlayerPrefs.GetString("game_language");
            }
            else
            {
                // On the first run it defaults to English and saves that for later launches.
                GameManager.gameLanguage = "en";
                PlayerPrefs.SetString("game_language", "en");
            }
        }

        // Steam languages other than english or schinese leave gameLanguage unchanged.
        if (GameManager.gameEdition == "Steam")
        {
            if (SteamApps.GetCurrentGameLanguage() == "english")
            {
                GameManager.gameLanguage = "en";
            }

            if (SteamApps.GetCurrentGameLanguage() == "schinese")
            {
                GameManager.gameLanguage = "cn";
            }
        }
    }
}
