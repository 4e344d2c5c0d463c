using UnityEngine;

public class CorrectTile : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Tapping the odd tile sends the hit to the ShapeDiffCtrl on the main camera.
	/// </summary>
	private void OnMouseDown()
	{
		Camera.main.GetComponent<ShapeDiffCtrl> ().chooseCorrectTile ();
	}

}
