/*
 * Controls one of the two player characters. controller1 chooses between player one's input names
 * with cam and the suffixed names with cam2. While not attacking, it moves a CharacterController
 * in the camera's direction and plays a run sound. A swing enables the bat collider from 0.6 s on,
 * Weapon counts hits through setCountHit, and the count goes to GameManager.killTextShow. Interact
 * arms a pickup, which OnTriggerStay completes on a dead worm by carrying a wormThrow copy at
 * Snap. The next Interact press throws it.
 */
using UnityEngine;

public class PlayerController2 : MonoBehaviour {
    /// <summary>
    /// True reads Horizontal, Vertical, Fire1 and Interact and faces cam. False reads the names
    /// ending in 2, Fire12 for the swing, and faces cam2.
    /// </summary>
    public bool controller1;

    /// <summary>
    /// Hits landed in the current swing. setCountHit raises it, it is reported each frame from 0.6
    /// s on, and it returns to 0 when the swing ends.
    /// </summary>
    int countHit;

    public GameObject cam;
    public GameObject cam2;
    public GameObject wormThrow;

    public GameManager Manager;

    Animator App_anim, BB_Anim;
    public float moveSpeed = 7;
    public float gravity = 20f;
    public float AttackDelay = 1;

    public bool attacking;
    bool attackCheck;

    GameObject Ritual;
    CharacterController controller;
    /// <summary>
    /// Child order matters. Child 0 is the bat, whose third-level descendant carries the
    /// MeshCollider, and child 1 is Snap, under which a grabbed worm is parented.
    /// </summary>
    Transform camRitual, BaseBall, baseballWeapon, Snap;
    MeshCollider baseballCollider;

    float attacktimer;
    float oldx, oldz;
    

    /// <summary>
    /// False while a worm is held. The bat object is inactive then, so its animator is not fed
    /// movement parameters.
    /// </summary>
    bool baseballCheck = true;

    /// <summary>
    /// grab means a worm is held. cangrab means Interact was pressed and the next trigger contact
    /// with a dead enemy picks it up; it stays set until that happens.
    /// </summary>
    bool grab ;
    bool cangrab;
    
    string AttackType;

    Vector3 moveDirection = Vector3.zero;

    AudioSource aud;

    public AudioClip Run;

    /// <summary>
    /// Edge flag, so aud.Play runs once when movement starts instead of restarting the clip every
    /// frame. It resets when input stops.
    /// </summary>
    bool canPlaySound = true;

    float soundTimer;
    // Use this for initialization
    void Start () {
        aud = GetComponent<AudioSource>();
        
        grab = false;
        cangrab = false;
        controller = GetComponent<CharacterController>();
        Ritual = GameObject.FindGameObjectWithTag("Ritual");
        camRitual = Ritual.gameObject.transform.GetChild(1);

        BaseBall = gameObject.transform.GetChild(0);
        Snap = gameObject.transform.GetChild(1);
        baseballWeapon = gameObject.transform.GetChild(0).GetChild(0).GetChild(0);

        App_anim = GetComponent<Animator>();
        BB_Anim = BaseBall.gameObject.GetComponent<Animator>();

        baseballCollider = baseballWeapon.gameObject.GetComponent<MeshCollider>();

        countHit = 0;
    }
	
	// Update is called once per frame
	void Update () {
        if (!Manager.gameOver)
        {
            // The two branches below are the same except for input names and camera, so a change
            // to one usually needs the same change in the other.
            if (controller1)
            {
                // Holding a worm hides the bat, and the attack button is also ignored while grab
                // is set.
                if (grab)
                {
                    
                    BaseBall.gameObject.SetActive(false);
                    baseballCheck = false;
                }
                else
                {
                    BaseBall.gameObject.SetActive(true);
                    baseballCheck = true;
                }
                if (!attacking)
                {
                    aud.volume = 1;
                    // The swing starts here, but the movement below still runs this frame. From
                    // the next frame the whole !attacking block is skipped, so the character
                    // stands still mid-swing.
                    if (Input.GetButtonDown("Fire1") && !grab)
                    {
                        attacking = true;

                    }

                    baseballCollider.enabled = false;
                    if (controller.isGrounded)
                    {

                        App_anim.SetFloat("x", Input.GetAxis("Horizontal"));
                        App_anim.SetFloat("z", Input.GetAxis("Vertical"));
                        if (baseballCheck)
                        {
                            BB_Anim.SetFloat("x", Input.GetAxis("Horizontal"));
                            BB_Anim.SetFloat("z", Input.GetAxis("Vertical"));
                        }



                        // Any nonzero input first turns the character to the camera's full
                        // rotation, so TransformDirection below makes the move camera-relative.
                        if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
                        {
                            if (canPlaySound)
                            {
                                canPlaySound = false;
                                aud.Play();
                            }
                            transform.rotation = cam.transform.rotation;
                        }
                        else
                        {
                            canPlaySound = true;
                            aud.Stop();
                        }

                        moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
                        moveDirection = transform.TransformDirection(moveDirection);
                        moveDirection *= moveSpeed;

                        controller.Move(moveDirection * Time.deltaTime);

                    }
                    else
                    {
                        //Falling
                        moveDirection.y -= gravity * Time.deltaTime;
                        // In the air the last grounded direction is kept and gravity adds to y,
                        // for example 20 × 0.02 s = 0.4 units/s per frame.
                        controller.Move(moveDirection * Time.deltaTime);

                    }
                }
                if (attacking)
                {
                    // The run sound is muted during a swing. Volume goes back to 1 once the swing
                    // ends and the !attacking block runs again.
                    aud.volume = 0;
                    App_anim.SetBool("Attack", true);
                    BB_Anim.SetBool("Attack", true);
                    attacktimer += Time.deltaTime;
                    // From 0.6 s into the swing the collider is on and killTextShow runs every
                    // frame with the current count, so the banner updates as more hits land. With
                    // AttackDelay 1, hits count for roughly the last 0.4 s.
                    if (attacktimer > 0.6f)
                    {
                        attackCheck = true;
                        baseballCollider.enabled = true;
                        Manager.killTextShow(countHit);
                    }
                    if (attacktimer > AttackDelay)
                    {
                        // Ends the swing after AttackDelay. countHit goes back to 0, so hits never
                        // carry over into the next swing.
                        attackCheck = false;
                        App_anim.SetBool("Attack", false);
                        BB_Anim.SetBool("Attack", false);

                        attacking = false;
                        attacktimer = 0;
                        countHit = 0;
                        controller.Move(Vector3.zero);
                    }

                }
                if (Input.GetButtonDown("Interact"))
                {
                    // The first press only arms the pickup. OnTriggerStay completes it while
                    // touching a dead enemy.
                    if (!grab)
                    {
                        cangrab = true;
                    }
                    else
                    {
                        print("yead");
                        transform.rotation = cam.transform.rotation;
                        // The held worm is taken as Snap's first child. It becomes a
                        // gravity-driven body pushed along camera forward plus up, scaled by 200.
                        Rigidbody wormrb = Snap.transform.GetChild(0).GetComponent<Rigidbody>();
                        wormrb.isKinematic = false;
                        wormrb.useGravity = true;
                        wormrb.AddForce((cam.transform.forward + (Vector3.up)) * 200f);

                        // Unparenting lets the worm fly free instead of following Snap.
                        wormrb.transform.parent = null;
                        grab = false;
                    }
                }
            }
            else {

                if (grab)
                {

                    BaseBall.gameObject.SetActive(false);
                    baseballCheck = false;
                }
                else
                {
                    BaseBall.gameObject.SetActive(true);
                    baseballCheck = true;
                }
                if (!attacking)
                {
                    aud.volume = 1;
                    // Second player's bindings: Fire12 swings, Horizontal2 and Vertical2 move,
                    // Interact2 grabs, and cam2 is the facing reference.
                    if (Input.GetButtonDown("Fire12") && !grab)
                    {
                        attacking = true;

                    }

                    baseballCollider.enabled = false;
                    if (controller.isGrounded)
                    {

                        App_anim.SetFloat("x", Input.GetAxis("Horizontal2"));
                        App_anim.SetFloat("z", Input.GetAxis("Vertical2"));
                        if (baseballCheck)
                        {
                            BB_Anim.SetFloat("x", Input.GetAxis("Horizontal2"));
                            BB_Anim.SetFloat("z", Input.GetAxis("Vertical2"));
                        }

                        if (Input.GetAxis("Vertical2") != 0 || Input.GetAxis("Horizontal2") != 0)
                        {
                            if (canPlaySound)
                            {
                                canPlaySound = false;
                                aud.Play();
                            }
                            transform.rotation = cam2.transform.rotation;
                        }
                        else
                        {
                            canPlaySound = true;
                            aud.Stop();
                        }

                        moveDirection = new Vector3(Input.GetAxis("Horizontal2"), 0, Input.GetAxis("Vertical2"));
                        moveDirection = transform.TransformDirection(moveDirection);
                        moveDirection *= moveSpeed;

                        controller.Move(moveDirection * Time.deltaTime);

                    }
                    else
                    {
                        //Falling
                        moveDirection.y -= gravity * Time.deltaTime;
                        controller.Move(moveDirection * Time.deltaTime);

                    }
                }
                if (attacking)
                {
                    aud.volume = 0;
                    App_anim.SetBool("Attack", true);
                    BB_Anim.SetBool("Attack", true);
                    attacktimer += Time.deltaTime;
                    if (attacktimer > 0.6f)
                    {
                        attackCheck = true;
                        baseballCollider.enabled = true;
                        // Same reporting as the first branch. Each player reports only the hits
                        // from their own swing.
                        Manager.killTextShow(countHit);
                    }
                    if (attacktimer > AttackDelay)
                    {
                        attackCheck = false;
                        App_anim.SetBool("Attack", false);
                        BB_Anim.SetBool("Attack", false);

                        attacking = false;
                        attacktimer = 0;
                        countHit = 0;
                        controller.Move(Vector3.zero);
                    }

                }
                if (Input.GetButtonDown("Interact2"))
                {
                    if (!grab)
                    {
                        cangrab = true;
                    }
                    else
                    {
                        print("yead");
                        transform.rotation = cam2.transform.rotation;
                        Rigidbody wormrb = Snap.transform.GetChild(0).GetComponent<Rigidbody>();
                        wormrb.isKinematic = false;
                        wormrb.useGravity = true;
                        wormrb.AddForce((cam2.transform.forward + (Vector3.up)) * 200f);

                        wormrb.transform.parent = null;
                        grab = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Weapon calls this when the bat trigger touches a live enemy. Hitting several worms in one
    /// swing raises the count to 2 or 3 for the kill banners.
    /// </summary>
    public void setCountHit()
    {
        countHit++;
    }

    /// <summary>
    /// Pickup needs an Enemy tag, an armed cangrab, and the worm's dead flag, which WormController
    /// sets 0.5 s after being hit. The worm is destroyed and a wormThrow copy is spawned at Snap
    /// and parented to it.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Enemy" && cangrab && other.gameObject.GetComponent<WormController>().dead)
        {
            Destroy(other.gameObject);
            cangrab = false;
            grab = true;
            GameObject CLONE = Instantiate(wormThrow, Snap.position, Snap.rotation) as GameObject;
            CLONE.transform.parent = Snap.transform;
        }
    }

}
