/*
 * Moves the object back and forth along its forward axis. It advances 0.05 units per frame until
 * it is farther than top from its start, then pulls back 0.3 units per frame until its forward
 * offset drops below 0.1, and repeats.
 */
using UnityEngine;

public class GuillotineBlade : MonoBehaviour {

    public Vector3 basePos;
    public float top;

    private bool state = false;

	// Use this for initialization
	void Start () {
        basePos = transform.position;
	}

    void Update() {
        // Frames with near-zero delta time are skipped, so nothing moves while time is stopped.
        if (Time.deltaTime < 0.00001f) {
            return;
        }

        if (!state) {
            if ((transform.position - basePos).magnitude > top)
            {
                state = true;
            }
            else
            {
                transform.position += transform.forward * 0.05f;		//MOVE FORWARD..
            }
        }
        else {
            if (Vector3.Dot(transform.position - basePos, transform.forward) < 0.1f)
            {
                state = false;
            }
            else
            {
                transform.position -= transform.forward * 0.3f;		//MOVE BACK..
            }
        }
    }
}
