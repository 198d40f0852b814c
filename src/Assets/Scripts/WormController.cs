/*
 * Enemy behaviour. Each worm picks a random object tagged Fruit and walks to it with a
 * NavMeshAgent, picking again when that target is destroyed. While touching a Fruit trigger it
 * stops and deals Damage to the ritual health every AttackDelay seconds, and leaving the trigger
 * resumes the walk. A hit from a baseball-tagged collider stops the agent and plays the Dead
 * animation and sound. The dead flag turns true 0.5 s later, which lets a player grab the worm,
 * and the object is destroyed after 5 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WormController : MonoBehaviour
{
    AudioSource aud;
    GameManager Manager;

    float timer,deadTimer;
    public float speed = 2f;
    public float AttackDelay = 1f;
    public float Damage = 50f;

    Animator anim;
    
    GameObject[] target = new GameObject [4];
    NavMeshAgent nav;
    int num, sort, count;

    public bool dead;
    bool attack, deadCheck;


    void Start()
    {
        aud = GetComponent<AudioSource>();
        dead = false;
        Manager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        nav = GetComponent<NavMeshAgent>();
        nav.speed = speed;
        target = GameObject.FindGameObjectsWithTag("Fruit");
        count = target.Length;
        num = Random.Range(0, count);
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (!deadCheck)
        {
            if (!attack)
            {
                // A destroyed Fruit compares equal to null in Unity, which sends the worm into a
                // fresh search.
                if (target[num] != null)
                {
                    nav.destination = target[num].transform.position;
                }
                else
                {
                    newTarget();
                }
            }
            else if (target[num] == null)
            {
                attack = false;
                nav.Resume();
            }
            else {
                // Damage ticks while the touched fruit still exists. The first tick comes only
                // after a full AttackDelay of contact.
                setAttack();
                timer += Time.deltaTime;
                if(timer >= AttackDelay)
                {
                    Manager.DamageHealth(Damage);
                    timer = 0;

                }
                    
                }
        }
        else
        {
            deadTimer += Time.deltaTime;
            // The 0.5 s delay lets the death animation begin before players can pick up the worm.
            if (deadTimer > 0.5f) {
                dead = true;
            }
        }
       
    
    }

    void setAttack()
    {
        anim.SetBool("Attack", true);
    }

    void newTarget()
    {
        target = GameObject.FindGameObjectsWithTag("Fruit");
        count = target.Length;
        num = Random.Range(0, count);
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "baseball")
        {
            nav.SetDestination(transform.position);
            nav.Stop();
            deadCheck = true;
            anim.SetBool("Dead", true);
            aud.Play();
            Destroy(gameObject, 5f);
        }
        if (other.tag == "Fruit")
        {
            attack = true;
            // Storing the touched fruit in the chosen slot lets the null check above follow the
            // fruit the worm actually reached.
            target[num] = other.gameObject;
            nav.SetDestination(transform.position);
            nav.Stop();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Fruit")
        {
            attack = false;
            nav.Resume();
        }
    }
}
