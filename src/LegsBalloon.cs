using UnityEngine;

public class LegsBalloon : MonoBehaviour {

	private GravityCentre _GravCentre;
	private BalloonPopManager _Manager;
	private SoundEffects _Sounds;

	// Use this for initialization
	void Start () {
		_GravCentre = FindObjectOfType<GravityCentre> ();


		_Manager = FindObjectOfType<BalloonPopManager>();
		_Sounds = FindObjectOfType<SoundEffects> ();
	}
	
	// Update is called once per frame
	void Update () {

		// Checking this prevents adding an offset to the position when the game is paused
		// The affect on result would not be too severe, but still better it is avoided
		if (Time.deltaTime < 0.001f) {
			return;
		}

		Vector3 dir = _GravCentre.GravDir (transform.position);
		Vector3 rDir = _GravCentre.GravRightDir (transform.position);
		// Sideways sway runs between -1 and 1 times the right direction, a full swing about every
		// 3.14 seconds.
		rDir *= Mathf.Sin (Time.time * 2);

		float dirMag = 0.05f;
		// Within 11 units of the world origin the drift is five times faster.
		if (transform.position.magnitude < 11) {
			dirMag = 0.25f;
		}

		transform.position -= dir * dirMag;
		transform.position += rDir * dirMag;
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		LegsCollisionLink collider = collisionInfo.collider.transform.GetComponent<LegsCollisionLink> ();
		if(collider)
		{
			ParticleEffect effect = FindObjectOfType<ParticleEffect>();
			effect.Trigger(transform.position);
			// Deactivated first, so the AI's FindObjectsOfType search no longer sees this balloon.
			gameObject.SetActive(false);
			_Manager.BalloonCollected(collider._Controller);
			_Sounds.PlaySound(SoundEffects.SoundEffect.Pop);
		}
	}

	void OnCollisionStay(Collision collisionInfo)
	{
	}
}
