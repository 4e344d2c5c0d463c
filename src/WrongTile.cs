using UnityEngine;

public class WrongTile : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnMouseDown()
    {
        // Passes this tile to the controller as the wrong choice.
        Camera.main.GetComponent<ShapeDiffCtrl>().chooseWrongTile("choice", gameObject);
    }
}
