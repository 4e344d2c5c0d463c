using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsCtrl : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void openMainMenu()
	{
		SceneManager.LoadScene("Main Menu");
	}

	/// <summary>
	/// Opens the studio site in the browser or app the platform picks.
	/// </summary>
	public void redirectToWebsite()
	{
		Application.OpenURL("https://www.studio.example/");
	}
}
