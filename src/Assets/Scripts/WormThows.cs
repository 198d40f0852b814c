/*
 * Thrown worm. On entering a Fire trigger it snaps to that trigger, freezes its Rigidbody, and
 * starts a sequence. The sequence turns on the Ritual's first child camera, narrows its field of
 * view by 10 per frame down to 12, and plays a sound and calls GameManager.AddHealth once. After 3
 * s it resets the camera to 60 and destroys itself. A Finish trigger destroys the worm at once.
 */
using UnityEngine;

public class WormThows : MonoBehaviour {
    GameObject Ritual;
    GameManager Manager;
    Camera RitualCam;
    bool isFire;
    float timer;

    Rigidbody rb;

    AudioSource aud;

    bool playSound = true;
    // Use this for initialization
    void Start () {
        Manager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        rb = GetComponent<Rigidbody>();
        aud = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
        if (isFire)
        {
            Ritual = GameObject.FindGameObjectWithTag("Ritual");
            Ritual.transform.GetChild(0).gameObject.SetActive(true);
            RitualCam = Ritual.transform.GetChild(0).gameObject.GetComponent<Camera>();
            timer += Time.deltaTime;
            RitualCam.fieldOfView -= 10f;
            // The zoom is per frame, not per second, so the frame rate sets how fast it reaches
            // the floor of 12.
            if (RitualCam.fieldOfView <= 12f)
            {
                RitualCam.fieldOfView = 12f;
            }
            // This block runs every frame, so playSound limits the sound and the +100 health to
            // once per throw.
            if (playSound) {
                aud.Play();
                Manager.AddHealth();
                playSound = false;
            }
            if(timer > 3f)
            {
                Ritual.transform.GetChild(0).gameObject.SetActive(false);
                RitualCam.fieldOfView = 60f;
                Destroy(gameObject);
            }



        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Fire")
        {
            transform.position = other.transform.position;
            // Making the body kinematic keeps the worm at the fire while the 3 s sequence runs.
            rb.isKinematic = true;
            rb.useGravity = false;
            isFire = true;
        }
        if (other.tag == "Finish") {
            Destroy(gameObject);
        }
    }
}
