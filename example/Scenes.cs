/*
 * Builds two scenes for the engine stub, then drives them from text lines and reads back what a
 * player would see. Start records the classic flag before Engine.Begin runs the first frame, so
 * the flag is already set whenever Arena is built. The arena wires one GameManager to every object
 * it uses: two worm prefabs, camera rigs, players, spawn points and UI. Play turns one line into
 * held axes, menu presses or taps, then runs frames. Status reads the same objects back by tag and
 * by child index, so it depends on the child order Arena and Player create.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The engine's part: builds the menu (scene 0) and the arena (scene 1) as Unity would load them,
// plays typed input lines and shows what a player would see (../shared/host.md).
public static class Scenes
{
    /// <summary>
    /// Arena reads this on every load of scene 1, so it decides whether player 1 gets
    /// PlayerController and whether testCam exists.
    /// </summary>
    static bool classic;

    public static void Start(bool classicPlayer)
    {
        classic = classicPlayer;
        // The array order gives the scene indices: Menu is scene 0 and Arena is scene 1. Begin
        // loads scene 0 and runs one frame.
        Engine.Begin(Menu, Arena);
    }

    static void Menu()
    {
        Make("Menu", Vector3.zero, "Menu").AddComponent<MainMenu>();
    }

    static void Arena()
    {
        Box<Collider>(Make("Ground", new Vector3(0f, -0.5f, 0f)), 40f, 1f, 40f);
        Box<Collider>(Make("SpawnBlock", Vector3.zero, "SpawnBlock"), 8f, 6f, 8f);
        GameObject ritual = Box<Collider>(Make("Ritual", Vector3.zero, "Ritual"), 4f, 2f, 4f);
        // RitualCam must be child 0 and RitualView child 1 of Ritual, because Status reads them by
        // those indices. Both start inactive.
        Make("RitualCam", new Vector3(0f, 4f, -8f), "Untagged", ritual).AddComponent<Camera>().gameObject.SetActive(false);
        Make("RitualView", new Vector3(0f, 3f, 0f), "Untagged", ritual).SetActive(false);
        Box<Collider>(Make("Fire", new Vector3(0f, 0f, -3f), "Fire"), 2f, 2f, 2f);
        Box<Collider>(Make("Finish", new Vector3(0f, -10f, 0f), "Finish"), 400f, 1f, 400f);
        Box<Collider>(Make("Fruit", new Vector3(-3f, 0f, 0f), "Fruit"), 1f, 1f, 1f).AddComponent<FruitControlelr>();
        Box<Collider>(Make("Fruit", new Vector3(3f, 0f, 0f), "Fruit"), 1f, 1f, 1f).AddComponent<FruitControlelr>();

        // Marked as a prefab, the template is never Live. FindGameObjectsWithTag("Enemy") skips
        // it, and its behaviours get no Start or Update; only copies made by Instantiate run.
        GameObject worm = Engine.Prefab(Box<Collider>(Make("Worm", Vector3.zero, "Enemy"), 1f, 1f, 1f));
        worm.AddComponent<WormController>();
        worm.AddComponent<NavMeshAgent>();
        worm.AddComponent<Animator>();
        worm.AddComponent<AudioSource>();
        GameObject thrown = Engine.Prefab(Box<Collider>(Make("ThrownWorm", Vector3.zero), 0.5f, 0.5f, 0.5f));
        thrown.AddComponent<WormThows>();
        Rigidbody body = thrown.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        thrown.AddComponent<AudioSource>();

        GameObject manager = Make("GameManager", Vector3.zero, "GameManager");
        GameManager game = manager.AddComponent<GameManager>();
        game.worm = worm;
        game.camforPlayer1 = Rig("camforPlayer1");
        game.camforPlayer1.AddComponent<CameraController>().Manager = game;
        // Only player 1's rig camera gets the AudioListener.
        game.camforPlayer1.transform.GetChild(0).gameObject.AddComponent<AudioListener>();
        game.camforPlayer2 = Rig("camforPlayer2");
        game.camforPlayer2.AddComponent<CameraController2>().Manager = game;
        game.camforPlayer2.SetActive(false);
        // Both rigs must exist before these calls, because Player copies game.camforPlayer1 and
        // camforPlayer2 into PlayerController2. Player 2 is never classic.
        game.player1 = Player("Player", new Vector3(0f, 0f, -6f), classic, game, thrown);
        game.player2 = Player("Player2", new Vector3(2f, 0f, -6f), false, game, thrown);
        game.player2.SetActive(false);
        // Writing indices 0 to 2 needs GameManager's spawnPoint array to have at least three slots
        // already, or this throws IndexOutOfRangeException.
        game.spawnPoint[0] = Make("SpawnPoint0", new Vector3(-15f, 0f, -15f)).transform;
        game.spawnPoint[1] = Make("SpawnPoint1", new Vector3(15f, 0f, -15f)).transform;
        game.spawnPoint[2] = Make("SpawnPoint2", new Vector3(-15f, 0f, 15f)).transform;
        game.killText = Make("killText", Vector3.zero).AddComponent<Text>();
        // Status prints killText only while it is active.
        game.killText.gameObject.SetActive(false);
        game.RitualText = Make("RitualText", Vector3.zero).AddComponent<Text>();
        game.TimeofGame = Make("TimeofGame", Vector3.zero).AddComponent<Text>();
        game.kill1 = Hidden("kill1");
        game.kill2 = Hidden("kill2");
        game.kill3 = Hidden("kill3");
        game.Victory = Hidden("Victory");
        game.Pause = Hidden("Pause");
        game.Lose = Hidden("Lose");
        if (classic)
        {
            // This is tagged MainCamera, which is the tag Status searches for to report testCam.
            Make("testCam", Vector3.zero, "MainCamera").AddComponent<testCam>();
        }
    }

    static GameObject Make(string name, Vector3 position, string tag = "Untagged", GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        o.tag = tag;
        // A null parent leaves a root object, so localPosition is also its world position.
        o.transform.parent = parent == null ? null : parent.transform;
        o.transform.localPosition = position;
        return o;
    }

    /// <summary>
    /// The size is set on whatever collider type is passed. CharacterController and MeshCollider at
    /// the player and bat therefore get a box size as well.
    /// </summary>
    static GameObject Box<T>(GameObject o, float x, float y, float z) where T : Collider, new()
    {
        o.AddComponent<T>().size = new Vector3(x, y, z);
        return o;
    }

    static Image Hidden(string name)
    {
        GameObject o = Make(name, Vector3.zero);
        o.SetActive(false);
        return o.AddComponent<Image>();
    }

    static GameObject Rig(string name)
    {
        GameObject rig = Make(name, Vector3.zero);
        Make("Camera", new Vector3(0f, 2f, -4f), "Untagged", rig).AddComponent<Camera>();
        return rig;
    }

    // Player 1 carries PlayerController in the classic arena: child 1 is its bat, child 0 its body.
    static GameObject Player(string tag, Vector3 position, bool classicPlayer, GameManager game, GameObject thrown)
    {
        // The tag argument is both the name and the tag, either "Player" or "Player2".
        GameObject player = Box<CharacterController>(Make(tag, position, tag), 1f, 2f, 1f);
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        if (classicPlayer)
        {
            // Body is made before BaseBall, so for a classic player BaseBall is child 1. Without
            // it, BaseBall is child 0.
            Make("Body", Vector3.zero, "Untagged", player);
        }
        GameObject baseBall = Make("BaseBall", Vector3.zero, "Untagged", player);
        baseBall.AddComponent<Animator>();
        // The hierarchy is player, then BaseBall, then Arm, then Bat, and the bat is tagged
        // "baseball".
        GameObject bat = Box<MeshCollider>(Make("Bat", new Vector3(0f, 0f, 1f), "baseball", Make("Arm", Vector3.zero, "Untagged", baseBall)), 1f, 2f, 1.5f);
        if (classicPlayer)
        {
            player.AddComponent<PlayerController>();
            return player;
        }
        bat.AddComponent<Weapon>();
        // For PlayerController2 players, Snap is child 1. Status reports "holding a worm" when
        // this object has any child.
        Make("Snap", new Vector3(0f, 0.5f, 0.8f), "Untagged", player);
        PlayerController2 control = player.AddComponent<PlayerController2>();
        // controller1 is true only for the "Player" tag, which picks the camera rig. cam2 is
        // always player 2's rig.
        control.controller1 = tag == "Player";
        control.cam = control.controller1 ? game.camforPlayer1 : game.camforPlayer2;
        control.cam2 = game.camforPlayer2;
        control.wormThrow = thrown;
        control.Manager = game;
        return player;
    }

    // One input line: "N:" runs it N frames; "Name=value" holds an axis; single and coop press the
    // newest menu's buttons; any other word is tapped in the first frame.
    public static void Play(string line)
    {
        int frames = 1;
        int colon = line.IndexOf(':');
        // "3:Fire" gives frames 3 and line "Fire". ":x" has its colon at 0, so the whole line is
        // kept. For "a:b", TryParse fails and leaves frames 0, so the else branch restores 1 and
        // the whole line is read as words.
        if (colon > 0 && int.TryParse(line.Substring(0, colon), out frames))
        {
            line = line.Substring(colon + 1);
        }
        else
        {
            frames = 1;
        }
        // The menu is looked up once, before any frame runs. A scene load asked for by "single"
        // happens only in Engine.Frame, so "coop" later in the same line still finds the menu.
        GameObject menu = GameObject.FindGameObjectWithTag("Menu");
        foreach (string word in line.Split(',').Select(w => w.Trim()).Where(w => w != ""))
        {
            string[] axis = word.Split('=');
            // "Horizontal=0.5" holds an axis; the number is parsed with the invariant culture, and
            // an unparsable value throws FormatException. "a=b=c" splits into three parts and is
            // tapped as a word.
            if (axis.Length == 2)
            {
                Input.Hold(axis[0].Trim(), float.Parse(axis[1], CultureInfo.InvariantCulture));
            }
            else if (word == "single" && menu != null)
            {
                menu.GetComponent<MainMenu>().SinglePlay();
            }
            else if (word == "coop" && menu != null)
            {
                menu.GetComponent<MainMenu>().COOP();
            }
            else
            {
                // "single" or "coop" with no menu present, as in the arena, also end up here as
                // taps.
                Input.Tap(word);
            }
        }
        // A negative count such as "-2:x" runs no frames, but the input is still cleared.
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        // Held axes last for all of this line's frames, then are dropped, so each line starts from
        // zero.
        Input.Clear();
    }

    public static string Status()
    {
        string status = "scene " + Engine.scene;
        GameObject manager = GameObject.FindGameObjectWithTag("GameManager");
        if (manager == null)
        {
            // In the menu scene there is no GameManager, so the status is only "scene 0".
            return status;
        }
        GameManager game = manager.GetComponent<GameManager>();
        status += " | " + game.TimeofGame.text + " | Ritual " + game.RitualText.text;
        if (game.killText.gameObject.activeSelf)
        {
            status += " | \"" + game.killText.text + "\"";
        }
        Image[] images = { game.Pause, game.Victory, game.Lose, game.kill1, game.kill2, game.kill3 };
        status += " | shows:" + string.Concat(images.Where(i => i.gameObject.activeSelf).Select(i => " " + i.gameObject.name));
        // FindGameObjectsWithTag returns the newest object first, so reversing it lists worms in
        // creation order. The worm prefab is never included.
        foreach (GameObject worm in GameObject.FindGameObjectsWithTag("Enemy").Reverse())
        {
            status += " | worm " + worm.transform.position + (worm.GetComponent<WormController>().dead ? " dead" : "");
        }
        foreach (GameObject player in new[] { game.player1, game.player2 }.Where(p => p.activeSelf))
        {
            PlayerController2 control = player.GetComponent<PlayerController2>();
            status += " | " + player.name + " " + player.transform.position + " facing " + player.transform.forward;
            // A classic player has no PlayerController2, so it gets no suffix.
            status += control == null ? "" : (control.attacking ? " swinging" : "") + (player.transform.GetChild(1).childCount > 0 ? " holding a worm" : "");
        }
        // This assumes the arena is loaded; it is only reached after a GameManager was found.
        Transform ritual = GameObject.FindGameObjectWithTag("Ritual").transform;
        if (ritual.GetChild(0).gameObject.activeSelf)
        {
            status += " | sacrifice fov " + ritual.GetChild(0).GetComponent<Camera>().fieldOfView;
        }
        if (ritual.GetChild(1).gameObject.activeSelf)
        {
            status += " | ritual view";
        }
        GameObject follow = GameObject.FindGameObjectWithTag("MainCamera");
        if (follow != null)
        {
            status += " | testCam " + follow.transform.position + " facing " + follow.transform.forward;
        }
        if (game.twoPlayer)
        {
            // The split-screen rects are shown only while twoPlayer is set.
            status += " | rects " + Lens(game.camforPlayer1).rect + " " + Lens(game.camforPlayer2).rect;
        }
        return status + " | cursor " + Cursor.lockState;
    }

    static Camera Lens(GameObject rig)
    {
        return rig.transform.GetChild(0).GetComponent<Camera>();
    }
}
