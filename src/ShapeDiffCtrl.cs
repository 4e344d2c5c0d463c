/*
 * Runs the odd-one-out tile game. A countdown in FixedUpdate starts play, and each board lays out
 * 16 tiles where exactly one carries CorrectTile. Tile clicks come back through chooseCorrectTile
 * and chooseWrongTile. Update advances the per-board timer, tints the background from normal
 * toward danger as time runs out, regains lost life, and treats expiry as a wrong choice.
 * stopTimer is the shared gate: pause and game over set it, startGame clears it, and the tile
 * handlers ignore clicks while it is set. After game over, the score menu can save a high score,
 * or a "Game Over" ad can call continueGameAfterLost to resume with score and level kept.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShapeDiffCtrl : MonoBehaviour {

    public Texture2D spriteTexture;
    public GameObject tileObject;
    public Sprite wrongSelectionSprite;
    public GameObject wrongSelectObject;
    /// <summary>
    /// Starts at 0, so clicks are ignored until startGame sets it to maxLife.
    /// </summary>
    public int life = 0;
    public int score;
    public int level;
    /// <summary>
    /// Seconds allowed per board before expiry counts as a wrong choice.
    /// </summary>
    public float targetTimer;
    /// <summary>
    /// Seconds played below full life before one life returns. It is also passed to the
    /// wrong-choice effect as its maxTimer.
    /// </summary>
    public float targetRegenTimer;
    
    bool stopCountdown = false;
    /// <summary>
    /// Set by restartGame so that only the first board afterwards gets the drop-in animation.
    /// drawTiles clears it.
    /// </summary>
    bool afterRestart = false;
    public bool stopTimer = true;
    /// <summary>
    /// With 2, one wrong click is survivable and the second ends the game.
    /// </summary>
    private int maxLife = 2;
    private float timer = 0;
    float timeLeft = 0;
    float countdown = 0;
    private float lifeRegenTimer = 0;

    private string highScoreName = "";

    GameObject emptyLifeAlert;
    GameObject wrongChoiceAlert;
    GameObject timeUpAlert;
    GameObject countdownAlert;
    GameObject pauseMenu;
    GameObject timeLeftIcon;
    
    GameObject background;
    GameObject scoreMenu;
    GameObject endScoreText;
    GameObject newHighscoreText;
    GameObject glowObject;
    GameObject bestScoreText;
    GameObject pnlNewHighScore;
    GameObject inputNameText;

    AnimationCtrl animCtrl;
    HighScoreCtrl highScoreCtrl;
    SoundCtrl soundCtrl;

    public GameObject muteObj;
    public GameObject unMuteObj;

    Vector2 originalTimerPosition;
    Color normalColor;
    Color dangerColor;
    Color currentColor;
    Color missedColor;

    Vector3 originalGlowPosition;
    // Use this for initialization
    void Start () {
        animCtrl = Camera.main.gameObject.GetComponent<AnimationCtrl>();
        highScoreCtrl = Camera.main.gameObject.GetComponent<HighScoreCtrl>();
        soundCtrl = GameObject.Find("Sound Maker").GetComponent<SoundCtrl>();

        timeUpAlert = GameObject.Find("Panel Time Up");
        countdownAlert = GameObject.Find("Panel Start Countdown");
        pauseMenu = GameObject.Find("Pause Menu");
        scoreMenu = GameObject.Find("Panel Score");
        pnlNewHighScore = GameObject.Find("Panel New Highscore");
        background = GameObject.Find("Background");

        endScoreText = GameObject.Find("End Screen Score Text");
        newHighscoreText = GameObject.Find("New Highscore Text");
        inputNameText = GameObject.Find("Input Name Text");
        
        glowObject = GameObject.Find("Glow");
        bestScoreText = GameObject.Find("Best Score Text");
        // Kept so that SaveHighScore offsets the glow from a fixed point each time rather than
        // piling up shifts.
        originalGlowPosition = glowObject.transform.position;

        muteObj = GameObject.Find("Mute Button");
        unMuteObj = GameObject.Find("Unmute Button");
        unMuteObj.SetActive(false);

        // Needs soundCtrl and the panels found above.
        restartGame();

        currentColor = new Color();
        normalColor = new Color(188f / 255f, 228f / 255f, 230f / 255f);
        dangerColor = new Color(243f / 255f, 93f / 255f, 95f / 255f);
        missedColor = new Color(232f / 255f, 226f / 255f, 133f / 255f);
    
        // Lets the "Game Over" ad resume play through continueGameAfterLost.
        GetComponent<AdsCtrl>().continueGameMethod = continueGameAfterLost;
    }
	
	// Update is called once per frame
	void Update () {

        if (!stopTimer)
        {
            timer += Time.deltaTime;
            // Remaining time rounded to hundredths: target 5 and timer 3.4567 give 1.54.
            timeLeft = (Mathf.Round(Mathf.Abs(targetTimer - timer) * 100)) / 100f;

            updateUI();

            // Expiry goes through chooseWrongTile("time"), which ends the game even if life
            // remains.
            if (timer >= targetTimer)
            {
                chooseWrongTile("time");
            }

            // Life comes back only while it is between 0 and maxLife, which with maxLife 2 means
            // at 1 life.
            if (life > 0 && life < maxLife)
            {
                lifeRegenTimer += Time.deltaTime;
                if (lifeRegenTimer > targetRegenTimer)
                {
                    life++;
                    lifeRegenTimer = 0;
                    background.GetComponent<SpriteRenderer>().color = normalColor;
                }
            }
            else
            {

            }

            // Blends by the fraction of time used, so half the time gone gives the midpoint
            // colour.
            currentColor = Color.Lerp(normalColor, dangerColor, timer / targetTimer);
            
            background.GetComponent<SpriteRenderer>().color = currentColor;
           
        }
        else
        {
            updateUI();
        }

        // Runs every frame, whether or not the timer is stopped.
        RunCheat();

    }

    private void FixedUpdate()
    {
        if (!stopCountdown)
        {
            countdown -= Time.fixedDeltaTime;
            // RoundToInt splits the countdown from 3: it shows 3, 2, 1, then "GO!" while the
            // countdown rounds to 0, and starts play once it rounds to -1, about 3.5 s after
            // restart.
            if (Mathf.RoundToInt(countdown) <= -1)
            {

                countdownAlert.SetActive(false);
                stopCountdown = true;
                startGame();
            }
            else if (Mathf.RoundToInt(countdown) <= 0)
            {
                // The text object is looked up by name on every physics step.
                GameObject.Find("Countdown Number").GetComponent<Text>().text = "GO!";
            }
            else
            {
                GameObject.Find("Countdown Number").GetComponent<Text>().text = "" + Mathf.RoundToInt(countdown);
            }
        }
    }

    public void generateTiles()
    {

        //load all spite for level pack 
        Sprite[] allSprites = Resources.LoadAll<Sprite>("Sprites/" + spriteTexture.name);
        Sprite[] choosenSprites = new Sprite[16];

        //clear previous tiles
        clearTiles();

        //THERE IS 2 TYPE OF SPRITE
        //FIRST RANDOMIZE ONE TYPE OF SPRITE
        int randSpriteIndex = UnityEngine.Random.Range(0, allSprites.Length);

        //SECOND RANDOMIZE ANOTHER TYPE OF SPRITE
        int randSecondSpriteIndex = 0;

        // Re-rolls until the second sprite differs from the first, which needs at least two
        // sprites in the pack.
        do
        {
            randSecondSpriteIndex = UnityEngine.Random.Range(0, allSprites.Length);
        } while (randSecondSpriteIndex == randSpriteIndex);

        //Filling 16 positions with the SAME Sprite
        for (int i = 0; i < choosenSprites.Length; i++)
        {
            choosenSprites[i] = allSprites[randSpriteIndex];
        }

        //Choose the correct sprites which have different sprites
        int correctSpritesPos = UnityEngine.Random.Range(0, choosenSprites.Length);
        // One random slot gets the other sprite and becomes the correct tile.
        choosenSprites[correctSpritesPos] = allSprites[randSecondSpriteIndex];

        drawTiles(choosenSprites, correctSpritesPos);
    }   

    public void generateTilesV2()
    {
        Sprite[] allSprites = Resources.LoadAll<Sprite>("Sprites/" + spriteTexture.name);
        Sprite[] choosenSprites = new Sprite[16];


        //clear previous tiles
        clearTiles();


        //Choose number of white space
        int numDispenser = 0;
        // The number of distractor sprites grows with level: 1–9 gives one, 10–25 two, 26–41
        // three, 42–69 four, 70 and up five.
        if (level >= 70)
        {
            numDispenser = 5;
        }
        else if (level >= 42)
        {
            numDispenser = 4;
        }
        else if (level >= 26)
        {
            numDispenser = 3;
        }
        else if (level >= 10)
        {
            numDispenser = 2;
        }
        else if (level >= 1)
        {
            numDispenser = 1;
        }

        //Choose correct tile
        int correctSpritesPos = UnityEngine.Random.Range(0, allSprites.Length);

        //Choose dispensers (wrong answer)
        List<int> dispensersPos = new List<int>();
        for (int i = 0; i < numDispenser; i++)
        {
            //Choose dispenser
            int randomSpritePos = 0;
            // Distractors differ from the correct sprite and from each other, which needs at least
            // numDispenser + 1 sprites.
            do
            {
                randomSpritePos = UnityEngine.Random.Range(0, allSprites.Length);
            } while (randomSpritePos == correctSpritesPos || dispensersPos.Contains(randomSpritePos));
            dispensersPos.Add(randomSpritePos);
        }

        // This is a per-distractor cap, raised each time every distractor reaches it, so the
        // counts stay within one of each other. With two distractors, the first two tiles take one
        // each, the cap becomes 2, and so on.
        int minSameSpriteDispenser = 1;
        int[] dispenserCounters = new int[numDispenser];
        for (int i = 0; i < numDispenser; i++)
        {
            dispenserCounters[i] = 0;
        }

        //Fill empty tiles with dispenser randomly
        for (int i = 0; i < choosenSprites.Length; i++)
        {
            int randomChoosenDispenserIndex;
            // Caps the re-roll at 17 tries. On break, the last index is used even if it is over
            // the cap.
            int debugInfiniteLoopCounter = 0;
            do
            {
                randomChoosenDispenserIndex = UnityEngine.Random.Range(0, numDispenser);
                debugInfiniteLoopCounter++;
                if (debugInfiniteLoopCounter > 16)
                {
                    Debug.Log("Infinite loop in: " + i + " with random index: " + randomChoosenDispenserIndex);
                    break;
                }
            } while (dispenserCounters[randomChoosenDispenserIndex] >= minSameSpriteDispenser);

            dispenserCounters[randomChoosenDispenserIndex]++;

            choosenSprites[i] = allSprites[dispensersPos[randomChoosenDispenserIndex]];

            //Check all numDispenser have minSameSpriteDispenser or more
            bool allSatisfy = true;
            foreach (int count in dispenserCounters)
            {
                if (count < minSameSpriteDispenser)
                {
                    allSatisfy = false;
                }
            }

            if (allSatisfy)
            {
                minSameSpriteDispenser++;
            }
        }

        //Choose a spot for correct tile and draw it
        int correctTilePos = UnityEngine.Random.Range(0, choosenSprites.Length);
        choosenSprites[correctTilePos] = allSprites[correctSpritesPos];
        drawTiles(choosenSprites, correctTilePos);

    }

    void drawTiles(Sprite[] choosenSprites, int correctPos)
    {
        int row = 0;
        int col = 0;
        int tilePos = 0;
        foreach (Sprite choosenSprite in choosenSprites)
        {
            GameObject go = Instantiate(tileObject);
            go.GetComponent<SpriteRenderer>().sprite = choosenSprite;
            // A 4×4 grid spaced 1.3 units from (-2, 3). For example, tilePos 5 is row 1, col 1, at
            // (-0.7, 1.7).
            go.GetComponent<Transform>().position = new Vector2(-2f + (col * 1.3f), 3f - (row * 1.3f));
            go.GetComponent<Transform>().localScale = new Vector2(0.25f, 0.25f);
            
            if (tilePos == correctPos)
            {
                go.AddComponent<CorrectTile>();
            }
            else
            {
                go.AddComponent<WrongTile>();
            }

            if (afterRestart)
            {
                animCtrl.startGameAnim(go, tilePos);
            }
            
            col++;
            tilePos++;
            // Wraps after four columns.
            if (col%4 == 0)
            {
                col = 0;
                row++;
            }
        }
        // Cleared after the board is drawn, so later boards appear without the drop-in.
        if (afterRestart)
        {
            afterRestart = false;
        }
        
    }

    void clearTiles() {
        
        // Tiles are found by the "Tiles" tag, so the tile prefab must carry it. Destroy takes
        // effect at the end of the frame.
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Tiles");
        foreach (GameObject tile in objects) {
            Destroy (tile);
        }
        
    }

    void clearEffects()
    {

        GameObject[] objects = GameObject.FindGameObjectsWithTag("Effects");
        foreach (GameObject effect in objects)
        {
            Destroy(effect);
        }

    }

    public void chooseCorrectTile()
    {
        // Ignored during the countdown, pause and game over.
        if (life > 0 && !stopTimer)
        {
            soundCtrl.playSound("Tap Right");

            // Gives the new board the full time. lifeRegenTimer keeps running.
            timer = 0;

            // Adds level × 25 plus 0 to 9 (the integer maximum is exclusive): level 3 adds 75 to
            // 84.
            score += level * 25;
            score += Random.Range(0, 10);

            level++;

            updateUI();
            generateTilesV2();
            timeUpAlert.SetActive(false);
            scoreMenu.SetActive(false);
            pnlNewHighScore.SetActive(false);
        }

        
    }

    public void chooseWrongTile(string type, GameObject tileObject = null)
    {
        if (life > 0 && !stopTimer)
        {
            animCtrl.wrongAnim();
            
            // Life drops before the type is checked. At 0, the game ends whatever the type.
            life--;
            updateUI();
            if (life > 0)
            {
                switch (type)
                {
                    case "choice":
                        soundCtrl.playSound("Tap Wrong");
                        background.GetComponent<SpriteRenderer>().color = dangerColor;
                        
                        if (tileObject != null)
                        {
                            GameObject wrongChoice = Instantiate(wrongSelectObject);
                            // The effect sits on the clicked tile's position with targetRegenTimer
                            // as its maxTimer.
                            wrongChoice.GetComponent<wrongEffectCtrl>().maxTimer = targetRegenTimer;
                            wrongChoice.GetComponent<SpriteRenderer>().sprite = wrongSelectionSprite;
                            wrongChoice.transform.position = tileObject.transform.position;
                        }
                        break;
                    case "time":
                        // A time-out ends the game even with life left.
                        timeUpAlert.SetActive(true);
                        endGame();
                        break;
                }
            }
            else
            {
                timeUpAlert.SetActive(true);
                endGame();
            }

        }

    }

    private void endGame()
    {
        soundCtrl.stopSound("Game Music");
        soundCtrl.playSound("Time Out");
        soundCtrl.playSound("Time Out Music",true);
        timer = 0;
        timeLeft = 0;
        stopTimer = true;
        animCtrl.gameOverAnim();
        background.GetComponent<SpriteRenderer>().color = normalColor;
        lifeRegenTimer = 0;
        // Zero life keeps tile clicks ignored until play resumes.
        life = 0;

        endScoreText.GetComponent<Text>().text = "" + score;
        // Both the end screen and the new-high-score panel show the final score.
        newHighscoreText.GetComponent<Text>().text = "" + score;
    }

    void updateUI() {

        GameObject.Find("Score Text").GetComponent<Text>().text = "" + score;
        GameObject.Find("Level Text").GetComponent<Text>().text = "" + level;

    }

    public void restartGame() {
        soundCtrl.stopSound("Time Out Music");
        soundCtrl.stopSound("Game Music");
        afterRestart = true;


        //close open panel
        timeUpAlert.SetActive(false);
        scoreMenu.SetActive(false);
        pnlNewHighScore.SetActive(false);
        pauseMenu.SetActive(false);

        //set countdown
        countdown = 3f;
        soundCtrl.playSound("First Countdown");
        stopCountdown = false;
        countdownAlert.SetActive(true);

        //clear all tiles and effects
        clearTiles();
        clearEffects();

        // Score and level are also reset in startGame.
        score = 0;
        level = 1;

        updateUI();

    }

    
    private void startGame()
    {
        soundCtrl.playSound("Entrance");
        soundCtrl.playSound("Game Music",true,true);
        timer = 0;
        // Full life and a cleared stopTimer open the tile handlers.
        life = maxLife;
        score = 0;
        level = 1;
        stopTimer = false;

        updateUI();
        generateTilesV2();
        timeUpAlert.SetActive(false);
        scoreMenu.SetActive(false);
        pnlNewHighScore.SetActive(false);
    }

    //button method
    public void continueGame()
    {
        // Resumes without resetting timer or life.
        stopTimer = false;
        timeUpAlert.SetActive(false);
        scoreMenu.SetActive(false);
        pnlNewHighScore.SetActive(false);
    }

    public void playContinueAds()
    {
        GetComponent<AdsCtrl>().openAd("Game Over", "");        
    }

    public void continueGameAfterLost()
    {
        // Keeps score and level but refills life, resets the timer and deals a new board.
        stopTimer = false;
        timer = 0;
        life = maxLife;
        clearEffects();
        updateUI();
        generateTilesV2();
        timeUpAlert.SetActive(false);
        scoreMenu.SetActive(false);
        pnlNewHighScore.SetActive(false);
        soundCtrl.stopSound("Time Out Music");
        soundCtrl.playSound("Game Music",true,true);
    }

    public void backToMainMenu()
    {
        soundCtrl.stopSound("Time Out Music");
        soundCtrl.stopSound("Game Music");
        SceneManager.LoadScene("Main Menu");
    }

    public void openScoreMenu()
    {
        scoreMenu.SetActive(true);
        // The new-high-score panel appears only if the score beats a stored entry.
        if (CheckNewHighScore())
        {
            pnlNewHighScore.SetActive(true);
        }
    }

    public void closeNewHighScorePanel()
    {
        // The typed name is read first so that the saved entry gets it.
        ChangeHighScoreName();
        SaveHighScore();
        pnlNewHighScore.SetActive(false);
    }

    public void openPauseMenu()
    {
        // Pausing works only while a board is live. The countdown keeps running, because it is
        // gated by stopCountdown.
        if(!stopTimer)
        {
            stopTimer = true;
            pauseMenu.SetActive(true);
            soundCtrl.pauseSound("Game Music");
        }
    }

    public void closePauseMenu()
    {
        if (stopTimer)
        {
            stopTimer = false;
            pauseMenu.SetActive(false);
            soundCtrl.resumeSound("Game Music");
        }
    }

    public void changeMuteStatus()
    {
        // true means sound is now muted, so the unmute button is shown.
        bool mute = soundCtrl.changeMuteStatus();
        if(mute)
        {
            unMuteObj.SetActive(true);
            muteObj.SetActive(false);
        }
        else
        {
            unMuteObj.SetActive(false);
            muteObj.SetActive(true);
        }
    }

    private void SaveHighScore()
    {
        List<int> arrHighScore = highScoreCtrl.saveNewHighScore(score, highScoreName);
        // Index 0 holds the best score after the save.
        int highScore = arrHighScore[0];
        bestScoreText.GetComponent<Text>().text = "" + highScore;
        // The glow shows only when this run holds the top score, including a tie, since ties are
        // inserted above. It moves 22 units left per digit beyond the first: 1250 moves it 66
        // units.
        if (highScore == score && highScore > 0)
        {
            
            glowObject.SetActive(true);
            glowObject.transform.position = originalGlowPosition - new Vector3(22 * (score.ToString().Length-1), 0, 0);
        }
        else
        {
            glowObject.SetActive(false);
        }
    }

    private bool CheckNewHighScore()
    {
        return highScoreCtrl.CheckNewHighScore(score);
    }

    public void ChangeHighScoreName()
    {
        string text = inputNameText.GetComponent<Text>().text;
        Debug.Log("Insert new name: " + text);
        highScoreName = text;
    }

    public void RunCheat()
    {
        // GetKey is true on every frame the key is held, so holding P adds 100 per frame, even
        // while paused or after game over.
        if(Input.GetKey("p"))
        {
            score+=100;
        }
    }
}
