/*
 * Shrinks and hides a pickup once Collect sets state 1. Each frame halves the scale from 10, so
 * after seven frames it falls to about 0.08 and the object deactivates. Reset restores it.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

	public int state = 0;

	float scale = 10.0f;
	void Start () {

		Reset ();
	}
	
	// Update is called once per frame
	void Update () {
		if(state == 1){
		scale*=0.5f;
		transform.localScale = new Vector3(scale,scale,scale);
		}
		if(scale<=0.1f)
			gameObject.SetActive(false);
	}

	public void Reset(){
		state = 0;
		scale = 10.0f;
		gameObject.SetActive(true);
		transform.localScale = new Vector3(scale,scale,scale);
	}

	public void Collect(){
		state = 1;
	}
}
