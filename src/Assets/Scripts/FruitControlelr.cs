using UnityEngine;

/// <summary>
/// Holds a per-fruit health value set in the inspector.
/// </summary>
public class FruitControlelr : MonoBehaviour {

    public float health;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
