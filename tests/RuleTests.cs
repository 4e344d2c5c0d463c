/*
 * Checks rules that no GameTests test reaches: the high score table's size and order, how many
 * decoy sprites a board has at each level, when taps count, a round ending on a wrong tap, how
 * sound sources are added and removed, and where animations come to rest. Through the static
 * using, it reuses the GameTests helpers, so each check reads the current scene the same way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>The rules and branches the game rests on, where no test in GameTests takes that path.</summary>
public class RuleTests
{
    [Fact]
    public void HighScoreTableKeepsTenInOrder()
    {
        StartGame();
        HighScoreCtrl table = Camera.main.GetComponent<HighScoreCtrl>();
        for (int score = 10; score <= 100; score += 10)
        {
            table.saveNewHighScore(score, "n" + score);
        }
        // The table is full with 10 to 100, so saving 50 puts the new entry ahead of the older 50,
        // at index 5, and the lowest score, 10, drops out.
        List<int> scores = table.saveNewHighScore(50, "tie");
        Assert.Equal(new[] { 100, 90, 80, 70, 60, 50, 50, 40, 30, 20 }, scores);
        Assert.Equal(new[] { "n60", "tie", "n50" }, table.nameList.Skip(4).Take(3));
        Assert.Equal(10, table.nameList.Count);
        Assert.Equal("tie", PlayerPrefs.GetString("highScoreName_5"));
        // A score below the lowest entry returns the table unchanged and adds no name.
        Assert.Equal(20, table.saveNewHighScore(5, "low").Last());
        Assert.DoesNotContain("low", table.nameList);
        // Tying the lowest score, 20, does not qualify; only 21 or more does.
        Assert.False(table.CheckNewHighScore(20));
        Assert.True(table.CheckNewHighScore(21));
    }

    [Fact]
    public void DecoysGrowWithTheLevel()
    {
        StartGame();
        // Sampled levels paired with the number of distinct decoy sprites expected at each, from
        // one decoy at level 9 to five at level 70.
        int[] levels = { 9, 10, 26, 42, 70 };
        int[] decoys = { 1, 2, 3, 4, 5 };
        for (int i = 0; i < levels.Length; i++)
        {
            Game.level = levels[i];
            Game.generateTilesV2();
            PlayerLoop.Frame();
            Sprite[] sprites = Tiles.Select(t => t.GetComponent<SpriteRenderer>().sprite).ToArray();
            Sprite correct = Correct.GetComponent<SpriteRenderer>().sprite;
            Assert.Equal(decoys[i], sprites.Distinct().Count(s => s != correct));
            Assert.Single(sprites, correct);
        }
    }

    [Fact]
    public void TapsCountOnlyWhileTheTimerRuns()
    {
        Open("Shape Differentiator");
        List<string> shown = new List<string>();
        while (Tiles.Length == 0)
        {
            Game.chooseCorrectTile();
            // Records each change of the countdown label, once per value, until the first board
            // appears.
            if (shown.LastOrDefault() != Text("Countdown Number"))
            {
                shown.Add(Text("Countdown Number"));
            }
            PlayerLoop.Frame();
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, shown);
        Assert.Equal(1, Game.level);
        // While paused, taps on the correct tile and on a wrong one change neither the level nor
        // the life.
        Game.openPauseMenu();
        Tap(Correct);
        Tap(Wrong);
        Assert.Equal(1, Game.level);
        Assert.Equal(2, Game.life);
    }

    [Fact]
    public void WrongTapAtOneLifeEndsTheRound()
    {
        StartGame();
        Tap(Wrong);
        Tap(Wrong);
        Assert.Equal(0, Game.life);
        Assert.True(Game.stopTimer);
        Assert.True(Shows("Panel Time Up"));
        // Only one Effects mark is left after the two wrong taps.
        Assert.Single(GameObject.FindGameObjectsWithTag("Effects"));
    }

    [Fact]
    public void SoundRulesForDuplicatesStopsAndOneShots()
    {
        StartGame();
        // Playing the game music again while it already plays must not add a second source.
        Sound.playSound("Game Music", true, true);
        Assert.Single(Sources("Game Music"));
        Sound.playSound("Time Out Music", true);
        Sound.playSound("Time Out Music", true);
        Sound.stopSound("Time Out Music");
        PlayerLoop.Frame();
        Assert.Single(Sources("Time Out Music"));
        Sound.playSound("Tap Right");
        // The one-shot Tap Right still plays at 0.28 s, and its source is gone by 0.32 s.
        PlayerLoop.Run(0.28f);
        Assert.True(Playing("Tap Right"));
        PlayerLoop.Run(0.04f);
        Assert.Empty(Sources("Tap Right"));
    }

    [Fact]
    public void AnimationsEndWhereTheyStarted()
    {
        Open("Shape Differentiator");
        PlayerLoop.Run(3.6f);
        Transform last = Tiles[15].transform;
        // At 3.6 s the last tile is still above y 0, so the tiles are still moving into place.
        Assert.True(last.position.y > 0);
        PlayerLoop.Run(1f);
        for (int i = 0; i < 16; i++)
        {
            // Tile i ends at column i % 4 and row i / 4; for tile 5 that is x = -2 + 1.3 = -0.7
            // and y = 3 - 1.3 = 1.7.
            Assert.Equal(new Vector3(-2f + (i % 4) * 1.3f, 3f - (i / 4) * 1.3f, 0).ToString(), Tiles[i].transform.position.ToString());
        }
        GameObject timer = GameObject.Find("Timer");
        Vector3 start = timer.transform.position;
        Camera.main.GetComponent<AnimationCtrl>().wrongAnim();
        PlayerLoop.Run(0.2f);
        Assert.NotEqual(start, timer.transform.position);
        PlayerLoop.Run(0.32f);
        // The shake scales its offsets by 1 - t, so they reach zero at the end and the timer comes
        // to rest exactly at its starting position.
        Assert.Equal(start, timer.transform.position);
    }
}
