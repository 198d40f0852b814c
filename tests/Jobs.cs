using UnityEngine;
using Xunit;

// One test a job of ../shared/jobs.md, through the scenes as the example builds them.
public class Jobs
{
    static GameManager Game()
    {
        return GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    [Fact]
    public void MenuLoadsTheArenaForOneOrTwoPlayers()
    {
        Cursor.visible = false;
        Scenes.Start(false);
        Assert.True(Cursor.visible);
        GameObject menu = GameObject.FindGameObjectWithTag("Menu");
        Scenes.Play("single");
        Assert.Equal(1, Engine.scene);
        Assert.True(GameObject.FindGameObjectWithTag("Menu") == menu);
        Assert.False(Game().player2.activeSelf || Game().camforPlayer2.activeSelf);
        Scenes.Start(false);
        Scenes.Play("coop");
        Assert.True(Game().player2.activeSelf && Game().camforPlayer2.activeSelf);
    }
}
