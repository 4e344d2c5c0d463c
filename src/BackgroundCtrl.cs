/*
 * Spawns row×col copies of the moving background prefab as a grid under "Background". It passes
 * the grid size to each BackgroundMove so that each copy can wrap across the whole grid.
 */
using UnityEngine;

public class BackgroundCtrl : MonoBehaviour {
    public GameObject movingBackground;
    private GameObject backgroundObject;

    public int row;
    public int col;

    float width;
    float height;
    // Use this for initialization
    void Start () {
        backgroundObject = GameObject.Find("Background");
        width = movingBackground.GetComponent<RectTransform>().rect.width;
        height = movingBackground.GetComponent<RectTransform>().rect.height;

        int loop_max_times = row * col;
        int row_index = 0;
        int col_index = 0;
        for (int i=0; i< loop_max_times; i++)
        {
            // x steps leftward: row_index 0 sits at x = width, 1 at 0, 2 at -width. Each finished
            // line raises y by one height.
            GameObject bg = Instantiate(movingBackground, new Vector2(width * (1-row_index), height * col_index), Quaternion.Euler(0, 0, 0));
            bg.GetComponent<BackgroundMove>().row = row;
            bg.GetComponent<BackgroundMove>().col = col;
            bg.transform.SetParent(backgroundObject.transform);
            row_index++;
            // After row tiles, wrap to the next line.
            if (row_index >= row)
            {
                row_index = 0;
                col_index++;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
