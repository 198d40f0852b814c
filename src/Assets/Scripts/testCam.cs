/*
 * Orbits the camera around the object tagged "Player" using accumulated mouse yaw and pitch.
 * Escape unlocks the cursor and a left click locks it again.
 */
using UnityEngine;

public class testCam : MonoBehaviour
{
	

	Transform player;		
	Transform target;		
	Transform mytransform;	

	
	float x = 0.0f;
	float y = 0.0f;

	public float IdleDistance=3.0f;
	public float RunDistance=3.0f;
	public float height=4.0f;					
	public float XSensitivity = 2f;
	public float YSensitivity = 2f;

	Quaternion m_character = new Quaternion();
	public bool lockCursor = true;

	
	void Start () 
	{
		// Throws if no object has the "Player" tag when Start runs.
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		mytransform = this.transform;
		CameraSetup ();
	}

	void Update(){
		// The cursor state is applied before input is read, so a toggle takes effect on the next
		// frame.
		if (!lockCursor) {
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
		} else {
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
		if (Input.GetKeyUp (KeyCode.Escape)) {
			lockCursor = false;
		} else if (Input.GetMouseButtonUp (0)) {
			lockCursor = true;
		}
	}


	/// <summary>
	/// Runs after every Update, so this frame's player movement is already in place.
	/// </summary>
	void LateUpdate ()
	{
		x += Input.GetAxis ("Mouse X") * XSensitivity;
		y -= Input.GetAxis ("Mouse Y") * YSensitivity;

		Quaternion rotation = Quaternion.Euler (y, x, 0.0f);
		// With x and y at zero and the default values, the camera sits at the player's position
		// plus (0, 4, -3).
		Vector3 negDistance = new Vector3 (0.0f, height, -IdleDistance );
		Vector3 position = rotation * negDistance + player.position;
		
		transform.position = position;
		mytransform.LookAt (player);
	}
	public void CameraSetup(){
		// Matches the placement LateUpdate gives at zero rotation.
		mytransform.position = new Vector3 (player.position.x, player.position.y + height , player.position.z+(-IdleDistance)  );
		mytransform.LookAt (player);
	}
}
