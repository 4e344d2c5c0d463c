/*
 * Plays iTween effects for the game screen. A wrong choice shakes the camera and the timer and
 * flashes the timer pink. Game over slides in the time-up panel and fades in the retry objects
 * later. A new board drops its tiles in one after another. Start records the timer's pose so that
 * wrongAnim can snap it back after shaking.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AnimationCtrl : MonoBehaviour {

    public GameObject timerObject;
    public GameObject timeUpPanel;
    public GameObject[] tryAgainObjects;

    Vector3 initTimerPos;
    Vector3 initTimerRot;

	// Use this for initialization
	void Start () {
        // Only x and y are kept. The Vector2 widens to a Vector3 with z = 0, so a restore puts the
        // timer at z = 0.
        initTimerPos = new Vector2(timerObject.transform.position.x, timerObject.transform.position.y);
        initTimerRot = timerObject.transform.rotation.eulerAngles;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void wrongAnim()
    {
        iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.1f, 0.1f, 0), 0.25f);
        iTween.ShakeRotation(Camera.main.gameObject, new Vector3(0, 0, 1), 0.25f);
        

        iTween.ShakePosition(timerObject, new Vector3(10f, 10f, 0), 0.5f);
        iTween.ShakeRotation(timerObject, new Vector3(0, 0, 20), 0.5f);

        // Tints the timer pink (255,192,203) over 0.25 s. The next tween waits 0.25 s, then
        // returns it to white.
        UnityEngine.Color col = new UnityEngine.Color(255f / 255f, 192f / 255f, 203f / 255f);
        iTween.ColorTo(timerObject, col, 0.25f);
        iTween.ColorTo(timerObject, iTween.Hash("color", UnityEngine.Color.white, "time", 0.25f, "delay", 0.25f));
        
        StartCoroutine(returnTimerObjectPosRot());
    }

    IEnumerator returnTimerObjectPosRot()
    {
        // Waits 0.5 s, the length of the timer shake, so the reset lands after both timer tweens
        // end.
        yield return new WaitForSeconds(0.5f);
        timerObject.transform.position = initTimerPos;
        timerObject.transform.rotation = Quaternion.Euler(initTimerRot);
    }

    public void gameOverAnim()
    {
        // The panel starts one panel-height up on y and eases back to its placed position over 1
        // s.
        iTween.MoveFrom(timeUpPanel, iTween.Hash("y", timeUpPanel.GetComponent<RectTransform>().rect.height, "time", 1, "easeType", iTween.EaseType.easeInExpo));
        foreach(GameObject obj in tryAgainObjects)
        {
            // The retry objects fade in from alpha 0, starting 2 s in, after the panel has
            // settled.
            iTween.FadeFrom(obj, iTween.Hash("alpha", 0, "time", 1, "delay", 2));
        }
    }

    public void startGameAnim(GameObject tile, int index)
    {
        // Each tile falls from 8 units above its spot, and its duration grows by 0.02 s per index:
        // tile 0 takes 0.5 s and tile 15 takes 0.8 s, which gives a cascade.
        iTween.MoveFrom(tile, iTween.Hash("y", tile.transform.position.y + 8, "time", 0.5f + (0.02f * index), "easeType", iTween.EaseType.easeOutExpo));
    }
}
