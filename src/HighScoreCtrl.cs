/*
 * Keeps a ten-entry high score table in PlayerPrefs as parallel score and name lists under keys
 * "highScore_i" and "highScoreName_i", plus the index of the last saved entry. getHighScoreList
 * reloads both lists from storage before every check and save. saveNewHighScore inserts in
 * descending order, trims back to ten and writes the table out again. On the high-score page, each
 * reload also rebuilds the top-five rows. Missing keys read as 0 and empty names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class HighScoreCtrl : MonoBehaviour
{

    public List<int> highScoreList;
    public List<string> nameList;
    public GameObject rowPrefab;
    public bool isHighscorePage;

    private GameObject parentObject;
    /// <summary>
    /// Table length. The load, insert and trim steps all depend on it.
    /// </summary>
    private int totalData = 10;
    private int lastScoreIndex;
    // Use this for initialization
    void Start()
    {
        parentObject = GameObject.Find("Panel");
        highScoreList = new List<int>();
        getHighScoreList();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public List<int> saveNewHighScore(int score, string name)
    {
        getHighScoreList();
        for (int i = 0; i < totalData; i++)
        {
            // The first slot whose score is at most the new one takes it, so a tie goes above the
            // old equal score. For example, with [500, 300, 0…] a new 300 lands at index 1 and the
            // old 300 moves to index 2.
            if (highScoreList[i] <= score)
            {
                highScoreList.Insert(i, score);
                // The insert grows the list to eleven, and removing index totalData drops the
                // lowest entry.
                highScoreList.RemoveAt(totalData);
                // Stored as a string. getHighScoreList parses it back into lastScoreIndex.
                PlayerPrefs.SetString("Last Score", ""+i);
                Debug.Log("Save Last Score Index: "+ i);
                nameList.Insert(i, name);
                nameList.RemoveAt(totalData);
                break;
            }
        }
        // Runs even when no slot was taken, rewriting the unchanged table.
        updateHighScoreStorage();
        return highScoreList;
    }

    private void getHighScoreList()
    {
        highScoreList = new List<int>();
        nameList = new List<string>();
        for (int i = 0; i < totalData; i++)
        {
            highScoreList.Add(PlayerPrefs.GetInt("highScore_" + i));
            nameList.Add(PlayerPrefs.GetString("highScoreName_" + i));
            Debug.Log("Add new name: " + PlayerPrefs.GetString("highScoreName_" + i));
        }
        string lastScoreIndexTxt = PlayerPrefs.GetString("Last Score");
        Debug.Log("Last Score Index: " + lastScoreIndexTxt);
        // No saved index gives -1.
        if (lastScoreIndexTxt != null && lastScoreIndexTxt != "")
        {
            lastScoreIndex = int.Parse(lastScoreIndexTxt);
        }
        else
        {
            lastScoreIndex = -1;
        }
        
        if (isHighscorePage)
        {
            updateUI();
        }
    }

    private void updateHighScoreStorage()
    {
        int index = 0;
        foreach (int highScore in highScoreList)
        {
            PlayerPrefs.SetInt("highScore_" + index, highScoreList[index]);
            PlayerPrefs.SetString("highScoreName_" + index, nameList[index]);
            index++;
        }
    }

    public void backToMainMenu()
    {
        Debug.Log("Back to main menu!");
        SceneManager.LoadScene("Main Menu");        
    }

    private void updateUI()
    {
        //clear all score rows
        GameObject[] highScoreRowObjects = GameObject.FindGameObjectsWithTag("High Score Row");
        foreach (GameObject row in highScoreRowObjects)
        {
            Destroy(row);
        }
        
        // Only the top five entries get rows.
        for (int i = 1; i <= 5; i++)
        {
            // Rows sit 85 units apart, starting 200 units above the panel's centre.
            GameObject row = Instantiate(rowPrefab, parentObject.transform.position + new Vector3(0, 200 - 85 * (i - 1), 0), rowPrefab.transform.rotation, parentObject.transform);
            // The new row's children are found by their default names. Renaming them below stops
            // the next pass from finding this row's children again.
            GameObject score = GameObject.Find("Score");
            GameObject glow = GameObject.Find("Glow");
            GameObject name = GameObject.Find("Name");
            if (score != null)
            {
                score.name = "Score " + i;
                glow.name = "Glow " + i;
                name.name = "Name" + i;
                // A zero score counts as an empty slot, so its row is removed.
                if (highScoreList[i - 1] == 0)
                {
                    Destroy(row);
                }
                else
                {
                    score.GetComponent<Text>().text = "" + highScoreList[i - 1];
                    name.GetComponent<Text>().text = nameList[i - 1];
                    if (i == 1)
                    {
                        string scoreText = "" + highScoreList[i - 1];
                        // The top row's glow moves left 20 units per digit beyond the first: 1250
                        // moves it 60 units.
                        glow.transform.position -= new Vector3(20 * (scoreText.Length - 1), 0, 0);
                    }
                    else
                    {
                        Destroy(glow);
                    }
                }
            }
        }
    }

    public bool CheckNewHighScore(int score)
    {
        bool isNewHighScore = false;
        getHighScoreList();
        foreach(int highScore in highScoreList)
        {
            // Strictly greater than any entry. Because the list is descending, this means beating
            // the tenth, so a score equal to the tenth returns false.
            if(score > highScore)
            {
                isNewHighScore = true;
                break;
            }
        }
        return isNewHighScore;
    }
}
