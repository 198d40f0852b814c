/*
 * Runs one round. Awake reads the mode from the persistent MainMenu object, activates the second
 * player and split-screen cameras when needed, and divides the spawn interval by the number of
 * players found. Update counts the clock down, handles pause, and hides kill banners after a
 * delay. Once gameOver is set, Update freezes time and waits for Space to reload scene 0.
 * FixedUpdate accumulates time and calls EnemySpawner, which drops one worm per player. Worms and
 * thrown worms change the ritual health through DamageHealth and AddHealth, which end the round at
 * 0 or at 2000.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour {
    public bool twoPlayer;

    public GameObject worm;
    public GameObject player1;
    public GameObject player2;
    public GameObject camforPlayer1;
    public GameObject camforPlayer2;

    public float enemySpeed = 5f;
    public float spawnTime = 4f;

    /// <summary>
    /// In EnemySpawner, entries 0 and 1 bound the random x range and entries 0 and 2 bound the z
    /// range. Other entries are not read here.
    /// </summary>
    public Transform[] spawnPoint = new Transform[8];

    public Text killText;
    public Text RitualText;
    public Text TimeofGame;

    public float RitualHealth = 1000f;
    public float timeOfGame = 180f;

    public Image kill1;
    public Image kill2;
    public Image kill3;
    public Image Victory;
    public Image Pause;
    public Image Lose;

    public bool gameOver;
    public bool canPause = true;
    bool canSpawn = true;
    MainMenu Menu;
    AudioListener adl;

    float timer;
    Ray rayPoint;
    int players;
    int count;
    bool showkill;
    float xVec, zVec;
    float killTextTimer, gameTimer;
    void Awake () {
        // This listener on player one's camera child is turned off on pause and at game over,
        // which mutes the scene. It is turned back on when the game is unpaused.
        adl = camforPlayer1.transform.GetChild(0).GetComponent<AudioListener>();
        gameOver = false;
        Menu = GameObject.FindGameObjectWithTag("Menu").GetComponent<MainMenu>();
        twoPlayer = Menu.twoPlayer;
        Time.timeScale = 1f;
        if (twoPlayer) {
            player2.gameObject.SetActive(true);
            camforPlayer2.gameObject.SetActive(true);
            camforPlayer1.GetComponent<CameraController>().setSplitView();
            camforPlayer2.GetComponent<CameraController2>().setSplitView();
        }
        // The count is taken after player2 may have been activated, so co-op counts 2. For
        // example, a 4 s interval becomes 2 s, and each wave spawns two worms.
        players = GameObject.FindGameObjectsWithTag("Player").Length + GameObject.FindGameObjectsWithTag("Player2").Length;
        timer = 0f;
        spawnTime /= players;
        print("Times to spawn: " + spawnTime);
        RitualText.text = RitualHealth.ToString();
	}
	
	// Update is called once per frame
	void Update () {
        // The clock keeps running after game over. Nothing in this class clears gameOver, so only
        // reloading the scene starts a new round.
        timeOfGame -= Time.deltaTime;
        TimeofGame.text = "Time: " + Mathf.Round(timeOfGame).ToString();
        if (timeOfGame <= 0)
        {
            gameOver = true;
            Lose.gameObject.SetActive(true);
            Cursor.visible = true;
            adl.enabled = false;
        }
            if (!gameOver)
        {
            
            
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (canPause)
                {
                    canPause = false;
                    Pause.gameObject.SetActive(true);
                    // timeScale 0 halts deltaTime-driven movement and this clock. Update still
                    // runs, so the next Escape press can unpause.
                    Time.timeScale = 0f;
                    adl.enabled = false;
                }
                else
                {
                    canPause = true;
                    Pause.gameObject.SetActive(false);
                    Time.timeScale = 1f;
                    adl.enabled = true;
                }
            }
            if (showkill)
            {
                killText.gameObject.SetActive(true);
                killTextTimer += Time.deltaTime;
                // The banner stays up for about 1.5 s of scaled time. Then all three kill images
                // and the text are hidden together, and the timer resets.
                if (killTextTimer > 1.5f)
                {
                    kill1.gameObject.SetActive(false);
                    kill2.gameObject.SetActive(false);
                    kill3.gameObject.SetActive(false);
                    killText.gameObject.SetActive(false);
                    killTextTimer = 0f;
                    showkill = false;
                }
            }
        }
        else {
            // Game-over state: time stays frozen every frame, and Space reloads the scene at build
            // index 0.
            Time.timeScale = 0f;
            if (Input.GetKeyDown(KeyCode.Space)) {
                SceneManager.LoadScene(0);
            }
        }        

        
        	
	}
    void FixedUpdate()
    {
        // The timer restarts from 0 when EnemySpawner finishes, so waves come every spawnTime
        // seconds of physics time.
        if (canSpawn)
        {
            timer += Time.deltaTime;
        }
        if(timer >= spawnTime && canSpawn)
        {
            count = 0;
            canSpawn = false;
            EnemySpawner();
        }
    }
    /// <summary>
    /// PlayerController2 calls this with the hit count of the current swing. Counts 1 to 3 show the
    /// matching text and image. Any other count, 0 included, blanks the text, but showkill still
    /// shows the text object for the delay.
    /// </summary>
    public void killTextShow(int countHit)
    {
        showkill = true;

        if (countHit == 1)
        {
            killText.text = "1 Kill!";
            kill1.gameObject.SetActive(true);
        }
        else if (countHit == 2)
        {
            killText.text = "Double Kill!";
            kill1.gameObject.SetActive(false);
            kill2.gameObject.SetActive(true);
        }
        else if (countHit == 3)
        {
            kill1.gameObject.SetActive(false);
            kill2.gameObject.SetActive(false);
            kill3.gameObject.SetActive(true);
            killText.text = "Tripple Kill!";
        }
        else {
            killText.text = string.Empty;
        }
    }

    void EnemySpawner()
    {
        // Each try casts a ray straight down from height 300 at a random x,z point. A worm is
        // placed at the hit height unless the hit object is tagged SpawnBlock. Misses and blocked
        // hits just try again until count reaches players.
        while (count < players) {
            xVec = Random.Range(spawnPoint[0].position.x, spawnPoint[1].position.x);
            zVec = Random.Range(spawnPoint[0].position.z, spawnPoint[2].position.z);
            rayPoint = new Ray(new Vector3(xVec, 300f, zVec), -Vector3.up);
            RaycastHit hit;
            if (Physics.Raycast(rayPoint, out hit, Mathf.Infinity))
            {
                if (hit.transform.tag != "SpawnBlock")
                {
                    Instantiate(worm, new Vector3(xVec, hit.point.y, zVec), Quaternion.identity);
                    count++;
                }
            }
        }
        canSpawn = true;
        timer = 0f;
    }

    public void DamageHealth(float dmg) {
        RitualHealth -= dmg;
        RitualText.text = RitualHealth.ToString();
        if (RitualHealth <= 0)
        {
            gameOver = true;
            Lose.gameObject.SetActive(true);
            Cursor.visible = true;
            adl.enabled = false;
        }
    }

    public void AddHealth()
    {
        // Each thrown worm adds 100. Starting from 1000, ten throws with no damage in between
        // reach the 2000 win threshold.
        RitualHealth += 100f;
        RitualText.text = RitualHealth.ToString();
        if (RitualHealth >= 2000f)
        {
            gameOver = true;
            Victory.gameObject.SetActive(true);
            Cursor.visible = true;
            adl.enabled = false;
        }
    }


}
