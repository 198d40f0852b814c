/*
 * Tests that each drive the game through Scenes.Start and Scenes.Play input lines, then read the
 * result from the GameManager that Game finds by tag in the loaded scene. Round starts a fresh
 * menu and presses one menu button, so every test begins from its own scene, and Game is only
 * meaningful after that arena has loaded. Worm and Thrown copy the game's own prefabs into the
 * running scene, and Capture catches console lines printed while scenes load. The helpers are
 * internal because Rules builds its cases on them too, and engine state is global, so the tests
 * must not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of ../shared/jobs.md, through the scenes as the example builds them.
public class Jobs
{
    /// <summary>
    /// Looks the manager up again on every call, so after a scene reload it returns the new
    /// manager; a reference kept from before the reload would still describe the old round.
    /// </summary>
    internal static GameManager Game()
    {
        return GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    /// <summary>
    /// Start comes first so that no scene, clock or cursor state left by an earlier test carries
    /// over; classic selects the same variant Program picks with its "classic" argument.
    /// </summary>
    internal static GameManager Round(string button, bool classic = false)
    {
        Scenes.Start(classic);
        Scenes.Play(button);
        return Game();
    }

    /// <summary>
    /// SetOut changes the console writer for the whole process, so call this before Round if lines
    /// printed while the arena loads must be caught, as the coop spawn-time test needs.
    /// </summary>
    internal static StringWriter Capture()
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    // A worm put on the ground; one of speed 0 stands where it is put.
    internal static GameObject Worm(float x, float z, float speed = 0f)
    {
        // Instantiate returns the base object type, hence the cast; y 0 puts the worm on the
        // ground, and its speed is set before any frame has run it.
        GameObject worm = (GameObject)UnityEngine.Object.Instantiate(Game().worm, new Vector3(x, 0f, z), Quaternion.identity);
        worm.GetComponent<WormController>().speed = speed;
        return worm;
    }

    internal static GameObject Thrown(Vector3 at)
    {
        // Copies the throw prefab that player one holds, then turns its physics on, because the
        // stub's Step moves only non-kinematic bodies and adds gravity only when useGravity is
        // set.
        GameObject thrown = (GameObject)UnityEngine.Object.Instantiate(Game().player1.GetComponent<PlayerController2>().wormThrow, at, Quaternion.identity);
        thrown.GetComponent<Rigidbody>().isKinematic = false;
        thrown.GetComponent<Rigidbody>().useGravity = true;
        return thrown;
    }

    internal static bool Shows(Component c)
    {
        // Reads activeSelf, not the hierarchy, so an element counts as shown even when a parent
        // above it is hidden.
        return c.gameObject.activeSelf;
    }

    static Camera Lens(GameObject rig)
    {
        // The rig's first child carries the Camera, while the rig itself is what turns and follows
        // the player.
        return rig.transform.GetChild(0).GetComponent<Camera>();
    }

    static void AssertLooksAt(Transform eye, Transform target)
    {
        Vector3 way = target.position - eye.position;
        Vector3 f = eye.forward;
        // Forward is a unit vector, so the dot product over the distance is the cosine of the
        // angle to the target; the lower bound of 0.999 allows about 2.6 degrees of error, and an
        // eye sitting exactly on the target gives NaN and fails.
        Assert.InRange((f.x * way.x + f.y * way.y + f.z * way.z) / way.magnitude, 0.999f, 1.001f);
    }

    [Fact]
    public void MenuLoadsTheArenaForOneOrTwoPlayers()
    {
        // Hiding the cursor first proves that Start makes it visible again rather than leaving it
        // as it was.
        Cursor.visible = false;
        Scenes.Start(false);
        Assert.True(Cursor.visible);
        GameObject menu = GameObject.FindGameObjectWithTag("Menu");
        Scenes.Play("single");
        Assert.Equal(1, Engine.scene);
        // The menu found in scene 0 is expected to be the very same object after moving to scene
        // 1, so it survives the load.
        Assert.True(GameObject.FindGameObjectWithTag("Menu") == menu);
        Assert.False(Game().player2.activeSelf || Game().camforPlayer2.activeSelf);
        Scenes.Start(false);
        Scenes.Play("coop");
        Assert.True(Game().player2.activeSelf && Game().camforPlayer2.activeSelf);
    }

    [Fact]
    public void CoopRoundSplitsTheScreenAndSharesTheSpawnTime()
    {
        StringWriter output = Capture();
        GameManager game = Round("coop");
        Assert.Contains("Times to spawn: 2", output.ToString());
        // Player one's camera gets the left half of the screen and player two's the right half,
        // each over the full height.
        Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), Lens(game.camforPlayer1).rect);
        Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), Lens(game.camforPlayer2).rect);
        Assert.Equal("1000", game.RitualText.text);
    }

    [Fact]
    public void ClockCountsDownAndLosesTheRoundAtZero()
    {
        GameManager game = Round("single");
        Scenes.Play("50:");
        Assert.Equal("Time: 179", game.TimeofGame.text);
        // A tenth of a second left lets the following six frames take the clock past zero.
        game.timeOfGame = 0.1f;
        Scenes.Play("6:");
        Assert.True(game.gameOver && Shows(game.Lose) && Cursor.visible);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Lens(game.camforPlayer1).GetComponent<AudioListener>().enabled);
    }

    [Fact]
    public void EscapePausesFreezesTheClockAndGoesOn()
    {
        GameManager game = Round("single");
        AudioListener listener = Lens(game.camforPlayer1).GetComponent<AudioListener>();
        Scenes.Play("Escape");
        // The clock text is read after the pause, so it must stay the same over the next 100
        // frames and change only after the second Escape.
        string clock = game.TimeofGame.text;
        Scenes.Play("100:");
        Assert.True(Shows(game.Pause) && !listener.enabled);
        Assert.Equal(clock, game.TimeofGame.text);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Scenes.Play("Escape");
        Scenes.Play("100:");
        Assert.True(!Shows(game.Pause) && listener.enabled);
        Assert.NotEqual(clock, game.TimeofGame.text);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void WormsSpawnOnePerPlayerOutsideTheSpawnBlock()
    {
        GameManager game = Round("coop");
        // The three spawn points are set to corners 5 units out, yet every worm must appear
        // outside the square where both x and z are within 4.
        game.spawnPoint[0].position = new Vector3(-5f, 0f, -5f);
        game.spawnPoint[1].position = new Vector3(5f, 0f, -5f);
        game.spawnPoint[2].position = new Vector3(-5f, 0f, 5f);
        GameObject[] seen = { };
        for (int i = 0; i < 201; i++)
        {
            Scenes.Play("");
            // Except with the growing seen array checks each worm only once, in the frame it first
            // appears, so the final count covers distinct worms.
            foreach (GameObject worm in GameObject.FindGameObjectsWithTag("Enemy").Except(seen))
            {
                Vector3 p = worm.transform.position;
                Assert.True(Math.Abs(p.x) >= 4f || Math.Abs(p.z) >= 4f);
                Assert.InRange(p.y, 0f, 0.5f);
                seen = seen.Append(worm).ToArray();
            }
        }
        // Coop over 201 frames is expected to give exactly four worms.
        Assert.Equal(4, seen.Length);
    }

    [Fact]
    public void WormWalksToAFruitAndEatsTheRitual()
    {
        GameManager game = Round("single");
        GameObject worm = Worm(0f, 8f, 2f);
        Scenes.Play("");
        // The side of the fruit that the worm does not aim at, but meets on its way.
        float side = -Math.Sign(worm.GetComponent<NavMeshAgent>().destination.x);
        // Placed 5 out on the far side, the worm meets that side's fruit before its own goal and
        // stops between 3.9 and 4, eating once: health 1000 becomes 900.
        worm.transform.position = new Vector3(5f * side, 0f, 0f);
        Scenes.Play("150:");
        Assert.InRange(worm.transform.position.x * side, 3.9f, 4f);
        Assert.Equal(900f, game.RitualHealth);
        Assert.Equal("900", game.RitualText.text);
        worm.transform.position = new Vector3(8f * side, 0f, 0f);
        Scenes.Play("150:");
        Assert.InRange(worm.transform.position.x * side, 3.9f, 4f);
        // With the fruit on that side gone, the worm is expected to cross to the other side and
        // stop between -2.1 and -2.
        UnityEngine.Object.Destroy(GameObject.FindGameObjectsWithTag("Fruit").First(f => f.transform.position.x * side > 0f));
        Scenes.Play("300:");
        Assert.InRange(worm.transform.position.x * side, -2.1f, -2f);
    }

    [Fact]
    public void SacrificesWinAndSpaceStartsANewRound()
    {
        GameManager game = Round("single");
        // Each thrown worm heals 100 (the fire test goes from 1000 to 1100), so 1950 is not yet a
        // win, but 2050 is.
        game.RitualHealth = 1850f;
        Thrown(new Vector3(0f, 3f, -3f));
        Scenes.Play("40:");
        Assert.False(game.gameOver);
        Thrown(new Vector3(0f, 3f, -3f));
        Scenes.Play("40:");
        Assert.True(game.gameOver && Shows(game.Victory));
        Assert.Equal(0f, Time.timeScale);
        // Space alone is not enough; one more frame must pass before scene 0 is loaded, and it
        // must hold a single menu, not a second copy next to the one carried forward.
        Scenes.Play("Space");
        Scenes.Play("");
        Assert.Equal(0, Engine.scene);
        Assert.Single(GameObject.FindGameObjectsWithTag("Menu"));
        Scenes.Play("single");
        // Game is looked up again here, so these checks read the new round's manager, which starts
        // not over and at full time scale.
        Assert.False(Game().gameOver);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PlayerMovesWhereItsCameraFacesAndFalls()
    {
        GameManager game = Round("single");
        Transform player = game.player1.transform;
        // Turning comes in one frame and walking in the next 50, so the walk follows the new
        // facing: about 7 units along x, facing x.
        Scenes.Play("Mouse X=45");
        Scenes.Play("50:Vertical=1");
        Assert.InRange(player.position.x, 6.9f, 7.1f);
        Assert.InRange(player.forward.x, 0.99f, 1f);
        Assert.True(game.player1.GetComponent<AudioSource>().isPlaying);
        Scenes.Play("");
        // The footstep sound runs only while input moves the player; one idle frame stops it.
        Assert.False(game.player1.GetComponent<AudioSource>().isPlaying);
        player.position = new Vector3(0f, 3f, 0f);
        Scenes.Play("10:");
        // After 10 frames from a height of 3 the player must have fallen, but not yet all the way
        // down.
        Assert.InRange(player.position.y, 0.1f, 2.9f);
        // With the clock at zero, one frame ends the round, and the same walk input then leaves
        // the position exactly as it was.
        game.timeOfGame = 0f;
        Scenes.Play("");
        Vector3 still = player.position;
        Scenes.Play("50:Vertical=1");
        Assert.Equal(still, player.position);
    }

    [Fact]
    public void BatKillsAWormAndShowsTheKillText()
    {
        GameManager game = Round("single");
        // Speed 0 keeps the worm standing 4.5 in front of player one, inside the bat's reach.
        GameObject worm = Worm(0f, -4.5f);
        Scenes.Play("Fire1");
        Scenes.Play("35:");
        Assert.Equal("1 Kill!", game.killText.text);
        // 35 frames into the swing the single hit has been counted; at 60 frames the worm is dead
        // and the swing over, after 110 the texts are hidden, and after 310 the worm object is
        // gone.
        Assert.True(Shows(game.killText) && Shows(game.kill1));
        Scenes.Play("25:");
        Assert.True(worm.GetComponent<WormController>().dead);
        Assert.False(game.player1.GetComponent<PlayerController2>().attacking);
        Scenes.Play("50:");
        Assert.False(Shows(game.killText) || Shows(game.kill1));
        Scenes.Play("200:");
        Assert.True(worm == null);
    }

    [Fact]
    public void PlayerGrabsADeadWormAndThrowsIt()
    {
        GameManager game = Round("single");
        PlayerController2 control = game.player1.GetComponent<PlayerController2>();
        // Child 0 of the player is the bat and child 1 is the point where a carried worm is
        // attached.
        Transform baseBall = game.player1.transform.GetChild(0), snap = game.player1.transform.GetChild(1);
        GameObject worm = Worm(0f, -5.2f);
        Scenes.Play("Fire1");
        Scenes.Play("75:");
        Scenes.Play("Interact");
        Scenes.Play("");
        // Grabbing removes the dead worm and attaches one new child in its place, hiding the bat
        // while the worm is held.
        Assert.True(worm == null && snap.childCount == 1 && !baseBall.gameObject.activeSelf);
        Scenes.Play("Fire1");
        // Fire1 while holding a worm must not start a swing.
        Assert.False(control.attacking);
        Transform thrown = snap.GetChild(0);
        Scenes.Play("Interact");
        Scenes.Play("");
        Assert.True(thrown.parent == null && baseBall.gameObject.activeSelf);
        Vector3 velocity = thrown.GetComponent<Rigidbody>().velocity;
        // Release detaches the held worm and throws it up and forward along z with no sideways
        // speed.
        Assert.True(velocity.y > 0f && velocity.z > 0f && velocity.x == 0f);
    }

    [Fact]
    public void ThrownWormInTheFireHealsTheRitual()
    {
        GameManager game = Round("single");
        GameObject thrown = Thrown(new Vector3(0f, 3f, -3f));
        Transform sacrifice = GameObject.FindGameObjectWithTag("Ritual").transform.GetChild(0);
        Scenes.Play("40:");
        // The drop is straight down, so z stays at -3 and the worm comes to rest at y 0.
        Assert.Equal(-3f, thrown.transform.position.z);
        Assert.Equal(0f, thrown.transform.position.y);
        Assert.True(sacrifice.gameObject.activeSelf);
        // Landing in the fire turns on the ritual's first child, a camera zoomed to 12, and heals
        // once by 100.
        Assert.Equal(12f, sacrifice.GetComponent<Camera>().fieldOfView);
        Assert.Equal(1100f, game.RitualHealth);
        Scenes.Play("150:");
        Assert.True(thrown == null && !sacrifice.gameObject.activeSelf);
        Assert.Equal(60f, sacrifice.GetComponent<Camera>().fieldOfView);
        // 150 frames later the worm is removed and the camera is back at 60, and health has not
        // grown again, so one worm heals only once.
        Assert.Equal(1100f, game.RitualHealth);
    }

    [Fact]
    public void PlayerCamerasTurnFollowAndLookAtTheirPlayers()
    {
        GameManager game = Round("coop");
        // One line can carry several inputs separated by commas; each player turns only with its
        // own axis.
        Scenes.Play("Mouse X=45, Mouse X2=-45");
        Assert.InRange(game.camforPlayer1.transform.forward.x, 0.99f, 1f);
        Assert.InRange(game.camforPlayer2.transform.forward.x, -1f, -0.99f);
        Scenes.Play("10:Vertical=1, Vertical2=1");
        Scenes.Play("");
        // One idle frame later each rig is expected to sit at its player's x, with the lens
        // pointing at that player.
        Assert.Equal(game.player1.transform.position.x, game.camforPlayer1.transform.position.x);
        Assert.Equal(game.player2.transform.position.x, game.camforPlayer2.transform.position.x);
        AssertLooksAt(game.camforPlayer1.transform.GetChild(0), game.player1.transform);
        AssertLooksAt(game.camforPlayer2.transform.GetChild(0), game.player2.transform);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        game.timeOfGame = 0f;
        Scenes.Play("");
        // Unlike walking after the clock hits zero, turning is expected to keep working.
        Scenes.Play("Mouse X=45");
        Assert.InRange(game.camforPlayer1.transform.forward.x, 0.99f, 1f);
    }

    [Fact]
    public void ClassicPlayerWalksSwingsAndEntersTheRitual()
    {
        StringWriter output = Capture();
        GameManager game = Round("single", true);
        Transform player = game.player1.transform, view = GameObject.FindGameObjectWithTag("Ritual").transform.GetChild(1);
        // In classic mode the bat's collider lies three children down from the player's second
        // child.
        MeshCollider bat = player.GetChild(1).GetChild(0).GetChild(0).GetComponent<MeshCollider>();
        GameObject worm = Worm(0.6f, -5f);
        Scenes.Play("Fire1");
        // The bat's collider is switched on only for the swing: on at once, off again 60 frames
        // later.
        Assert.True(bat.enabled);
        Scenes.Play("30:");
        Assert.True(worm.GetComponent<WormController>().dead);
        Scenes.Play("30:");
        Assert.False(bat.enabled);
        Scenes.Play("50:Vertical=1");
        Assert.InRange(player.position.z, 0.9f, 1.1f);
        Assert.True(view.gameObject.activeSelf);
        // Walking about 1 along z into the ritual shows its second child and prints this line;
        // walking back hides it.
        Assert.Contains("iTai!!", output.ToString());
        Scenes.Play("50:Vertical=-1");
        Assert.False(view.gameObject.activeSelf);
        player.position = new Vector3(0f, 3f, -6f);
        Scenes.Play("10:");
        Assert.InRange(player.position.y, 0.1f, 2.9f);
    }

    [Fact]
    public void FollowCameraSitsBehindPlayerOneAndFreesTheCursor()
    {
        GameManager game = Round("single", true);
        Transform eye = GameObject.FindGameObjectWithTag("MainCamera").transform;
        Scenes.Play("50:Vertical=1");
        Vector3 p = game.player1.transform.position;
        // The follow camera is expected exactly 4 above and 3 behind player one on z, so any
        // rounding in the offset fails this equality.
        Assert.Equal(new Vector3(p.x, p.y + 4f, p.z - 3f), eye.position);
        AssertLooksAt(eye, game.player1.transform);
        Scenes.Play("Mouse X=45");
        // After turning, the camera's horizontal offset is expected to move from 3 behind on z to
        // 3 along negative x.
        Assert.InRange(eye.position.x - p.x, -3.01f, -2.99f);
        Assert.InRange(eye.position.z - p.z, -0.01f, 0.01f);
        AssertLooksAt(eye, game.player1.transform);
        Scenes.Play("Escape");
        Scenes.Play("");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Clicking the first mouse button after Escape is expected to lock the cursor again.
        Scenes.Play("Mouse0");
        Scenes.Play("");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }
}
