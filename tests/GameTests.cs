/*
 * Plays the game's scenes through PlayerLoop as a player would, and checks what each action leaves
 * behind: tiles, score, life, labels, panels, saved prefs and the audio sources on the sound
 * object. The static helpers look everything up again on each call, so they always see the current
 * scene after a frame or a run of time. Most tests begin with StartGame so that a board is already
 * dealt, and the others open a scene with Open. When a test calls a controller method directly, it
 * follows the call with PlayerLoop.Frame wherever it needs the effects to appear before it
 * asserts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing the game does, played through the scenes as the host plays them.</summary>
public class GameTests
{
    /// <summary>
    /// Read afresh each time, so after Open or a scene change it refers to the new scene's
    /// controller rather than one from an earlier test.
    /// </summary>
    internal static ShapeDiffCtrl Game => Camera.main.GetComponent<ShapeDiffCtrl>();
    internal static SoundCtrl Sound => GameObject.Find("Sound Maker").GetComponent<SoundCtrl>();
    internal static GameObject[] Tiles => GameObject.FindGameObjectsWithTag("Tiles");
    /// <summary>
    /// Single throws unless the board holds exactly one correct tile, so using Correct also asserts
    /// that. Wrong takes the first of several wrong tiles.
    /// </summary>
    internal static GameObject Correct => Tiles.Single(t => t.GetComponent<CorrectTile>() != null);
    internal static GameObject Wrong => Tiles.First(t => t.GetComponent<WrongTile>() != null);

    /// <summary>A label's text, whether or not it shows.</summary>
    internal static string Text(string name) => PlayerLoop.objects.First(o => o.name == name).GetComponent<Text>().text;

    /// <summary>
    /// Unlike Text, this goes through GameObject.Find, so an object that is hidden counts as not
    /// shown.
    /// </summary>
    internal static bool Shows(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// An empty result means no source for that clip exists at all, which several tests use to
    /// check that a source was removed and not just stopped.
    /// </summary>
    internal static AudioSource[] Sources(string clip) => Sound.gameObject.components.OfType<AudioSource>().Where(s => s.clip.name == clip).ToArray();

    internal static bool Playing(string clip) => Sources(clip).Any(s => s.isPlaying);

    /// <summary>Opens a scene afresh and runs its first frame.</summary>
    internal static void Open(string scene)
    {
        PlayerLoop.Play(scene);
        // The extra frame lets the new scene's objects take their first update before the test
        // inspects them.
        PlayerLoop.Frame();
    }

    /// <summary>Opens the game scene and runs through the countdown to the first board.</summary>
    internal static void StartGame()
    {
        // Deleting the saved prefs first starts every game with an empty high score table, so
        // saves from earlier tests do not change the score checks.
        File.Delete(PlayerPrefs.file);
        Open("Shape Differentiator");
        // Four seconds covers the countdown (3, 2, 1, GO!, checked in RuleTests) and the dealing
        // of the first board.
        PlayerLoop.Run(4f);
    }

    internal static void Tap(GameObject tile)
    {
        // One frame after the click lets the game react to the tap before the test asserts.
        PlayerLoop.Click(tile);
        PlayerLoop.Frame();
    }

    [Fact]
    public void CountdownDealsTheFirstBoard()
    {
        StartGame();
        // Sixteen tiles form the 4 by 4 grid whose positions RuleTests checks, and a round starts
        // with two lives.
        Assert.Equal(16, Tiles.Length);
        Assert.Single(Tiles, t => t.GetComponent<CorrectTile>() != null);
        Assert.Equal(2, Game.life);
        Assert.Equal("0", Text("Score Text"));
        Assert.Equal("1", Text("Level Text"));
        Assert.True(Playing("Game Music"));
    }

    [Fact]
    public void TappingTheOddTileScoresAndDealsANewBoard()
    {
        StartGame();
        GameObject[] board = Tiles;
        Tap(Correct);
        Assert.InRange(Game.score, 25, 34);
        Assert.Equal("2", Text("Level Text"));
        Assert.Equal(16, Tiles.Length);
        // An empty intersection shows that the new board is made of new objects rather than the
        // old tiles rearranged.
        Assert.Empty(Tiles.Intersect(board));
    }

    [Fact]
    public void WrongTapCostsALifeThatComesBack()
    {
        StartGame();
        PlayerLoop.Run(0.5f);
        GameObject tile = Wrong;
        Tap(tile);
        Assert.Equal(1, Game.life);
        GameObject mark = GameObject.FindGameObjectsWithTag("Effects").Single();
        // Both positions are compared as Vector3 strings, rounded to two decimals, so tiny float
        // differences cannot fail the check.
        Assert.Equal(tile.transform.position.ToString(), mark.transform.position.ToString());
        PlayerLoop.Run(0.1f);
        Assert.NotEqual(Color.white, GameObject.Find("Timer").GetComponent<SpriteRenderer>().color);
        PlayerLoop.Run(1.5f);
        // After 1.5 s the mark has shrunk below a quarter of its size, and by 3.1 s after the tap
        // it is gone and the lost life is back.
        Assert.True(mark.transform.localScale.x < 0.25f);
        PlayerLoop.Run(1.5f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Effects"));
        Assert.Equal(2, Game.life);
    }

    [Fact]
    public void RunningOutOfTimeEndsTheRound()
    {
        StartGame();
        // With no taps, 4.6 s after the first board is enough for the timer to run out.
        PlayerLoop.Run(4.6f);
        Assert.Equal(0, Game.life);
        // The panel starts above y 600 and one second later sits at y 0, so it slides down into
        // place.
        Assert.True(GameObject.Find("Panel Time Up").transform.position.y > 600);
        Assert.Equal("0", Text("End Screen Score Text"));
        Assert.True(Playing("Time Out Music"));
        Assert.False(Playing("Game Music"));
        PlayerLoop.Run(1f);
        Assert.Equal(0, GameObject.Find("Panel Time Up").transform.position.y);
    }

    [Fact]
    public void ContinueAfterTheAdKeepsScoreAndLevel()
    {
        StartGame();
        Tap(Correct);
        int score = Game.score;
        // The round times out within 5.1 s, which is longer than the 4.6 s above.
        PlayerLoop.Run(5.1f);
        Game.playContinueAds();
        PlayerLoop.Frame();
        Assert.Equal(score, Game.score);
        Assert.Equal(2, Game.level);
        Assert.Equal(2, Game.life);
        Assert.False(Shows("Panel Time Up"));
        Assert.Equal(16, Tiles.Length);
        Assert.True(Playing("Game Music"));
        // Continuing removes the time-out music source entirely and starts the game music again.
        Assert.Empty(Sources("Time Out Music"));
    }

    [Fact]
    public void RestartStartsTheCountdownAgain()
    {
        StartGame();
        Tap(Correct);
        Game.restartGame();
        PlayerLoop.Frame();
        Assert.Equal("0", Text("Score Text"));
        Assert.Equal("1", Text("Level Text"));
        Assert.True(Shows("Countdown Number"));
        Assert.Empty(Tiles);
        PlayerLoop.Run(4f);
        Assert.Equal(16, Tiles.Length);
    }

    [Fact]
    public void PauseStopsTheTimerAndMusic()
    {
        StartGame();
        Game.openPauseMenu();
        // Six seconds while paused is longer than the time in which an unpaused round ends, so a
        // life of 2 shows that the timer stood still.
        PlayerLoop.Run(6f);
        Assert.Equal(2, Game.life);
        Assert.True(Shows("Pause Menu"));
        Assert.True(Sources("Game Music").Single().isPaused);
        Game.closePauseMenu();
        Assert.False(Shows("Pause Menu"));
        Assert.True(Playing("Game Music"));
        Game.openPauseMenu();
        // After continueGame the timer runs again, as the time-up panel appearing 5.1 s later
        // shows.
        Game.continueGame();
        PlayerLoop.Run(5.1f);
        Assert.True(Shows("Panel Time Up"));
    }

    [Fact]
    public void MuteReachesEverySoundAndSwapsTheButtons()
    {
        StartGame();
        Game.changeMuteStatus();
        Assert.True(Shows("Unmute Button"));
        Assert.False(Shows("Mute Button"));
        // The correct tap is made after muting, so the new Tap Right source must start muted as
        // well.
        Tap(Correct);
        Assert.All(Sound.gameObject.components.OfType<AudioSource>(), s => Assert.True(s.mute));
        Assert.Single(Sources("Tap Right"));
        Game.changeMuteStatus();
        Assert.All(Sound.gameObject.components.OfType<AudioSource>(), s => Assert.False(s.mute));
        Assert.True(Shows("Mute Button"));
        Assert.False(Shows("Unmute Button"));
    }

    [Fact]
    public void NewHighScoreIsSavedUnderTheTypedName()
    {
        StartGame();
        Tap(Correct);
        PlayerLoop.Run(5.1f);
        Game.openScoreMenu();
        Assert.True(Shows("Panel New Highscore"));
        GameObject.Find("Input Name Text").GetComponent<Text>().text = "Ann";
        Game.closeNewHighScorePanel();
        Assert.Equal(Game.score, PlayerPrefs.GetInt("highScore_0"));
        Assert.Equal("Ann", PlayerPrefs.GetString("highScoreName_0"));
        Assert.Equal("" + Game.score, Text("Best Score Text"));
        Assert.False(Shows("Panel New Highscore"));
        Assert.Equal(-22, GameObject.Find("Glow").transform.position.x);
    }

    [Fact]
    public void HighScorePageShowsTheFilledRows()
    {
        // Only the first row gets a name, yet the page still expects two rows, one for each saved
        // score.
        File.Delete(PlayerPrefs.file);
        PlayerPrefs.SetInt("highScore_0", 300);
        PlayerPrefs.SetString("highScoreName_0", "Ann");
        PlayerPrefs.SetInt("highScore_1", 200);
        Open("High Score");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("High Score Row").Length);
        Assert.Equal("300", Text("Score 1"));
        Assert.Equal("Ann", Text("Name1"));
        Assert.Equal(-40, GameObject.Find("Glow 1").transform.position.x);
        Assert.False(Shows("Glow 2"));
        Camera.main.GetComponent<HighScoreCtrl>().backToMainMenu();
        PlayerLoop.Frame();
        Assert.Equal("Main Menu", PlayerLoop.sceneName);
    }

    [Fact]
    public void PlayShowsTheAdThenOpensTheGame()
    {
        Open("Main Menu");
        Camera.main.GetComponent<AdsCtrl>().openAd("Start Game");
        PlayerLoop.Frame();
        Assert.Equal("Shape Differentiator", PlayerLoop.sceneName);
    }

    [Fact]
    public void CreditsOpenTheWebsiteAndGoBack()
    {
        Open("Credits");
        // The console is restored before the assertion, so a failing check cannot leave output
        // redirected for later tests.
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        Camera.main.GetComponent<CreditsCtrl>().redirectToWebsite();
        System.Console.SetOut(console);
        Assert.Contains("https://www.studio.example/", output.ToString());
        Camera.main.GetComponent<CreditsCtrl>().openMainMenu();
        PlayerLoop.Frame();
        Assert.Equal("Main Menu", PlayerLoop.sceneName);
    }

    [Fact]
    public void BackgroundCopiesDriftAndJumpBack()
    {
        Open("Main Menu");
        Transform[] copies = GameObject.Find("Background").transform.children.ToArray();
        Assert.Equal(9, copies.Length);
        Assert.Equal(10, copies[0].position.x);
        Assert.Equal(0, copies[1].position.x);
        PlayerLoop.Run(10.1f);
        // Exact two-decimal positions pin down both the drift and where a copy lands after it
        // jumps back. Meanwhile copies[1] has moved from x 0 to beyond 5.
        Assert.Equal("(-14.95, -5.05, 0.00)", copies[0].position.ToString());
        Assert.True(copies[1].position.x > 5);
        PlayerLoop.Run(20f);
        Assert.Equal("(-4.95, 14.95, 0.00)", copies[0].position.ToString());
    }

    [Fact]
    public void BackToMainMenuStopsTheMusic()
    {
        StartGame();
        Game.backToMainMenu();
        PlayerLoop.Frame();
        Assert.Equal("Main Menu", PlayerLoop.sceneName);
        // Leaving the game removes the game music source rather than only stopping it.
        Assert.Empty(Sources("Game Music"));
    }

    [Fact]
    public void HoldingPAddsAHundredEachFrame()
    {
        StartGame();
        Input.held.Add("p");
        PlayerLoop.Run(0.1f);
        // A score of 500 after 0.1 s means five frames ran in that time, each adding a hundred.
        Assert.Equal(500, Game.score);
    }

    [Fact]
    public void ClassicBoardHasOneOddTile()
    {
        StartGame();
        Game.generateTiles();
        PlayerLoop.Frame();
        // Grouping the tiles by sprite and ordering the groups by size must give one group of 1
        // and one of 15, and that single tile must be the correct one.
        var groups = Tiles.GroupBy(t => t.GetComponent<SpriteRenderer>().sprite).OrderBy(g => g.Count()).ToArray();
        Assert.Equal(new[] { 1, 15 }, groups.Select(g => g.Count()));
        Assert.Same(Correct, groups[0].Single());
    }

    [Fact]
    public void SoundsLoopPauseResumeAndPlayLater()
    {
        Open("Shape Differentiator");
        Sound.playSound("Opening Music", true);
        Sound.pauseSound("Opening Music");
        Assert.True(Sources("Opening Music").Single().isPaused);
        Sound.resumeSound("Opening Music");
        Assert.True(Sources("Opening Music").Single().loop);
        Assert.True(Playing("Opening Music"));
        // The delayed sound is still silent at 0.9 s, plays by 1.1 s, and its source has been
        // removed by 1.6 s.
        Sound.playSoundDelayed("Time Tick", 1f);
        PlayerLoop.Run(0.9f);
        Assert.False(Playing("Time Tick"));
        PlayerLoop.Run(0.2f);
        Assert.True(Playing("Time Tick"));
        PlayerLoop.Run(0.5f);
        Assert.Empty(Sources("Time Tick"));
    }
}
