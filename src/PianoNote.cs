using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class PianoNote : MonoBehaviour 
{
	float coolDownTimer;
	
	Quaternion targetOri;


	AudioSource sound;

	public float OctaveShift = 1.0f;
	

	
	// Use this for initialization
	void Start () 
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if(!body)
		{
			body = gameObject.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.mass = 9999;
			body.useGravity = false;
		}

		sound = GetComponent<AudioSource>();
		targetOri = Quaternion.AngleAxis(0, Vector3.right);

		if(sound)
		{
			// Applied once: 2 raises an octave, 0.5 lowers one.
			sound.pitch *= OctaveShift;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
		// Time since last contact. OnCollisionStay resets it, so a resting body holds the note
		// without retriggering.
		coolDownTimer += Time.deltaTime;

		// Eases 20% per frame toward the target tilt.
		transform.localRotation = Quaternion.Lerp(transform.localRotation, targetOri, 0.2f);
		//stop playing the sound (thus letting a new note be played

		if(coolDownTimer > 0.1f)
		{
			targetOri =  Quaternion.AngleAxis(0, Vector3.right);

			if(sound)
			{
				// Silenced by volume, not Stop; the next Play restarts the clip.
				sound.volume = 0;
			}
		}
	}


	void TriggerNote()
	{
		//makes sure the sound doesnt restart everytime the player is calling the block
		if(coolDownTimer > 0.1f)
		{
			targetOri =  Quaternion.AngleAxis(4, Vector3.right);

			if(sound)
			{
				sound.Play();
				sound.volume = 1;
			}
		}
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		Debug.Log("collsiion");
		TriggerNote();
		// Reset after TriggerNote so its check sees the gap since the previous contact.
		coolDownTimer = 0;
	}

	void OnCollisionStay(Collision collisionInfo)
	{
		coolDownTimer = 0f;

	}
}
