using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static ShapeDiffCtrl Game => Camera.main.GetComponent<ShapeDiffCtrl>();

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static GameObject[] Tiles => GameObject.FindGameObjectsWithTag("Tiles");

    /// <summary>Opens the game scene afresh and runs through the countdown to the first board.</summary>
    static void StartGame()
    {
        PlayerLoop.Play("Shape Differentiator");
        PlayerLoop.Run(4f);
    }

    [Fact]
    public void CountdownDealsTheFirstBoard()
    {
        StartGame();
        Assert.Equal(16, Tiles.Length);
        Assert.Single(Tiles, t => t.GetComponent<CorrectTile>() != null);
        Assert.Equal(2, Game.life);
        Assert.Equal("0", Text("Score Text"));
        Assert.Equal("1", Text("Level Text"));
    }
}
