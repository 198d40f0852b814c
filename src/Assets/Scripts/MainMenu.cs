/*
 * Menu object that persists across scene loads and stores the chosen mode in twoPlayer, which
 * GameManager reads. Awake destroys any earlier instance, so only the newest menu survives when
 * the menu scene reloads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public bool twoPlayer;
    static MainMenu current;
    void Awake()
    {
        if (current != null)
        {
            Destroy(current.gameObject);
        }
        current = this;
        DontDestroyOnLoad(this.transform.gameObject);
        Cursor.visible = true;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SinglePlay()
    {
        twoPlayer = false;
        SceneManager.LoadScene(1);
    }

    public void COOP()
    {
        twoPlayer = true;
        SceneManager.LoadScene(1);
    }
}
