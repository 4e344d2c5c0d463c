/*
 * Shows Unity Ads placements and sends the result back into the game. Awake starts the ad service.
 * openAd maps a type label to a placement and a result callback, then shows the ad only if that
 * placement is ready. The "Start Game" callback loads the game scene, and the "Game Over" callback
 * invokes continueGameMethod, whatever the ShowResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class AdsCtrl : MonoBehaviour {
    [SerializeField]
    private string gameID = "YOUR_UNITY_ADS_GAME_ID";

    public delegate void continueGameAfterLost();
    /// <summary>
    /// Must be assigned before a "Game Over" ad is shown. ShapeDiffCtrl assigns it in its Start.
    /// </summary>
    public continueGameAfterLost continueGameMethod;

    private void Awake()
    {
        Advertisement.Initialize(gameID, false);
    }
    public void openAd(string type, string zone = "")
    {
        // An empty zone becomes null. A type other than the two cases keeps that zone and gets no
        // result callback.
        if (string.Equals(zone, string.Empty))
        {
            zone = null;
        }

        ShowOptions options = new ShowOptions();

        switch (type)
        {
            case "Start Game":
                zone = "startGame";
                options.resultCallback = AdCallbackhandlerStartGame;
                break;
            case "Game Over":
                zone = "gameOver";
                options.resultCallback = AdCallbackhandlerContinueGame;
                break;
        }
        // If the placement is not ready, nothing is shown and no callback runs, so the game stays
        // on its current screen.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }
    
    void AdCallbackhandlerStartGame(ShowResult result)
    {
        SceneManager.LoadScene("Shape Differentiator");
    }

    void AdCallbackhandlerContinueGame(ShowResult result)
    {
        continueGameMethod();
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing) yield return null;

        Time.timeScale = currentTimeScale;
    }
}
