/*
 * Drives player one's camera rig. Each frame while the round runs, it turns the rig around its
 * vertical axis from horizontal mouse input, pitches its first child, which holds the Camera, from
 * vertical mouse input, and moves the rig onto the object tagged Player. LateUpdate then points
 * that child at the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour {
	public GameManager Manager;

	Transform character;
	Transform cam;
	Transform target;

	PlayerController2 control;

	public float XSensitivity = 2f;
	public float YSensitivity = 2f;

	public float height = 2f;

	Quaternion m_character;
	Quaternion m_cam;

	public bool lockCursor = true;
	bool canPause = true;

	Camera cc;

	float yRot;
	float xRot;

	bool setView;

	void Start () {
		target = GameObject.FindGameObjectWithTag ("Player").transform;
		control = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController2>();
		character = GetComponent<Transform> ();
		cam = gameObject.transform.GetChild (0);
		cc = cam.gameObject.GetComponent<Camera> ();
	}

	void Update () {
		if (setView) {
			// Viewport coordinates are normalized. x 0 with width 0.5 covers the left half of the
			// screen. The rect is reassigned every frame once GameManager has called setSplitView.
			cc.rect = new Rect (0f, 0f, 0.5f, 1f);
		}
		if (!Manager.gameOver) {
			yRot = Input.GetAxis ("Mouse X") * XSensitivity;
			xRot = Input.GetAxis ("Mouse Y") * YSensitivity;
			m_character = character.localRotation;
			m_cam = cam.localRotation;
			m_character *= Quaternion.Euler (0f, yRot, 0f);
			m_cam *= Quaternion.Euler (-xRot, 0f, 0f);


			character.localRotation = m_character;
			cam.localRotation = m_cam;

			transform.position = target.position;

			if (!lockCursor) {
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			} else {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}

            // canPause makes successive Escape releases alternate between freeing and re-locking
            // the cursor. The branch above applies the new state on the next frame.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (canPause)
                {
                    lockCursor = false;
                    canPause = false;
                }
                else
                {
                    lockCursor = true;
                    canPause = true;
                }
            }
        }
	}

    void LateUpdate()
    {
        cam.LookAt(target);
    }

	public void setSplitView(){
		setView = true;
	}
}
