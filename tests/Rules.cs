/*
 * Smaller cases behind the Jobs tests, built with the same Round, Worm and Thrown helpers and the
 * same frame input lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class Rules
{
    [Theory]
    [InlineData(0, "")]
    [InlineData(2, "Double Kill!")]
    [InlineData(3, "Tripple Kill!")]
    [InlineData(4, "")]
    public void KillTextCountsTheWormsOfOneSwing(int worms, string text)
    {
        GameManager game = Jobs.Round("single");
        for (int i = 0; i < worms; i++)
        {
            // Even-numbered worms stand at x -0.6 and odd ones at 0.6, the first two at z -4.5 and
            // any later ones at -5, so all stand in front of player one.
            Jobs.Worm(i % 2 == 0 ? -0.6f : 0.6f, i < 2 ? -4.5f : -5f);
        }
        Scenes.Play("Fire1");
        Scenes.Play("35:");
        // Zero worms give no text, and so do four, since the expected texts only cover two and
        // three.
        Assert.Equal(text, game.killText.text);
        Assert.Equal(worms == 2, Jobs.Shows(game.kill2));
        Assert.Equal(worms == 3, Jobs.Shows(game.kill3));
    }

    [Fact]
    public void WormWhoseFruitIsGonePicksAnother()
    {
        GameManager game = Jobs.Round("single");
        GameObject worm = Jobs.Worm(0f, 5f, 2f);
        Scenes.Play("");
        float goal = worm.GetComponent<NavMeshAgent>().destination.x;
        // Exact float equality finds the fruit whose x the agent took as its goal; if none
        // matches, First throws and the test fails.
        Object.Destroy(GameObject.FindGameObjectsWithTag("Fruit").First(f => f.transform.position.x == goal));
        Scenes.Play("200:");
        // The product is negative only when the worm ends on the other side of x 0 from its old
        // goal, and a bite there must have lowered health.
        Assert.True(worm.transform.position.x * goal < 0f && game.RitualHealth < 1000f);
    }

    [Fact]
    public void ThrownWormFallingIntoFinishIsRemoved()
    {
        GameManager game = Jobs.Round("single");
        // Dropped at (10, 1, 10), the worm must be removed within 80 frames without healing.
        GameObject thrown = Jobs.Thrown(new Vector3(10f, 1f, 10f));
        Scenes.Play("80:");
        Assert.True(thrown == null);
        Assert.Equal(1000f, game.RitualHealth);
    }

    [Fact]
    public void RitualHealthAtZeroLosesTheRound()
    {
        GameManager game = Jobs.Round("single");
        game.RitualHealth = 50f;
        Jobs.Worm(5f, 0f, 2f);
        // A bite of 100, as in the walking test, would take 50 below zero, yet the text is
        // expected to show 0 and the round to be lost.
        Scenes.Play("100:");
        Assert.True(game.gameOver && Jobs.Shows(game.Lose) && !Jobs.Shows(game.Victory));
        Assert.Equal("0", game.RitualText.text);
    }

    [Fact]
    public void PlayerTwoAnswersToItsOwnInputNames()
    {
        GameManager game = Jobs.Round("coop");
        Transform one = game.player1.transform, two = game.player2.transform;
        Scenes.Play("50:Vertical2=1, Fire12");
        // Player two's own axis and button names move it and start its swing, while player one
        // stays at its start z of -6.
        Assert.True(one.position.z == -6f && two.position.z > -6f);
        Assert.True(game.player2.GetComponent<PlayerController2>().attacking);
        Assert.False(game.player1.GetComponent<PlayerController2>().attacking);
        Scenes.Play("50:Vertical=1, Fire1");
        Assert.True(one.position.z > -6f && game.player1.GetComponent<PlayerController2>().attacking);
        // By the time player one swings, player two's earlier swing is expected to have ended.
        Assert.False(game.player2.GetComponent<PlayerController2>().attacking);
    }
}
