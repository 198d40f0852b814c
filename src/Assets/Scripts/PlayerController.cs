/*
 * Single-player character control. While not attacking and grounded, it moves a
 * CharacterController by input relative to the character's facing, and while airborne it adds
 * gravity. Fire1 starts a swing that plays the Attack animation on the character and its bat child
 * and enables the bat's mesh collider for AttackDelay seconds. Movement input is ignored during
 * the swing. Entering or leaving a Ritual trigger shows or hides a camera on the ritual object.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    Animator App_anim, BB_Anim;
    public float moveSpeed = 7;
    public float gravity = 20f;
    public float AttackDelay =1;

    GameObject Ritual;
    CharacterController controller;
    Transform camRitual,BaseBall, baseballWeapon;
    MeshCollider baseballCollider;

    float attacktimer;

    bool attacking;

    Vector3 moveDirection = Vector3.zero;

    // Use this for initialization
    void Start () {
        controller = GetComponent<CharacterController>();
        Ritual = GameObject.FindGameObjectWithTag("Ritual");
        // These lookups depend on child order. Child 1 of Ritual is the camera toggled by
        // triggers, and child 1 of this object is the bat, whose grandchild carries the collider.
        camRitual = Ritual.gameObject.transform.GetChild(1);

        BaseBall = gameObject.transform.GetChild(1);
        baseballWeapon = gameObject.transform.GetChild(1).GetChild(0).GetChild(0);

        App_anim = GetComponent<Animator>();
        BB_Anim = BaseBall.gameObject.GetComponent<Animator>();

        baseballCollider = baseballWeapon.gameObject.GetComponent<MeshCollider>();
    }
	
	// Update is called once per frame
	void Update () {
        if (!attacking)
        {
            baseballCollider.enabled = false;
            if (controller.isGrounded)
            {
               
                if (Input.GetAxis("Vertical") > 0)
                {
                    App_anim.SetBool("Vertical", true);

                }
                else if (Input.GetAxis("Vertical") < 1)
                {
                    App_anim.SetBool("Vertical", false);
                }
                moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
                moveDirection = transform.TransformDirection(moveDirection);
                moveDirection *= moveSpeed;

                // Grounded moves overwrite moveDirection, which clears any fall speed. In the air
                // the last direction is kept and y grows by gravity, for example 20 × 0.02 s = 0.4
                // units/s per frame.
                controller.Move(moveDirection * Time.deltaTime);

            }
            else
            {
                //Falling
                moveDirection.y -= gravity * Time.deltaTime;
                controller.Move(moveDirection * Time.deltaTime);

            }
        }
        if (Input.GetButtonDown("Fire1") && !attacking) {
            App_anim.SetBool("Attack", true);
            BB_Anim.SetBool("Attack", true);
            attacking = true;    
        }
        if (attacking)
        {
            baseballCollider.enabled = true;
            attacktimer += Time.deltaTime;
            // The swing ends once accumulated frame time passes AttackDelay. The animation flags
            // and timer reset, and the collider is turned off again the next frame by the
            // !attacking block.
            if (attacktimer > AttackDelay) {
                App_anim.SetBool("Attack", false);
                BB_Anim.SetBool("Attack", false);

                attacking = false;
                attacktimer = 0;

                controller.Move(Vector3.zero);
            }
                        
        }
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Ritual")
        {
            camRitual.gameObject.SetActive(true);
        }
        if (other.tag == "Enemy")
        {
            print("iTai!!");
        }

    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Ritual")
        {
            camRitual.gameObject.SetActive(false);
        }
    }
}
