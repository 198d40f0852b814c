using UnityEngine;

public class Weapon : MonoBehaviour {
    PlayerController2 player;
	// Use this for initialization
	void Start () {
        // Three parents up must be the object holding PlayerController2, matching the path that
        // PlayerController2 uses to reach this mesh.
        player = gameObject.transform.parent.parent.parent.GetComponent<PlayerController2>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnTriggerEnter(Collider other)
    {
        // Only live worms count, so a dead one touched again adds no kill.
        if (other.tag == "Enemy" && !other.gameObject.GetComponent<WormController>().dead)
        {
            player.setCountHit();
        }
    }
}
