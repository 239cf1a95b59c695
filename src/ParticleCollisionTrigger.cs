/*
 * Emits a burst of five particles and plays a footstep sound when the body touches something new,
 * ignoring the Ignore Raycast and GrabOnly layers. The collision callbacks set colLastFrame and
 * Update clears it. An Enter therefore triggers only if no other contact was reported since the
 * last Update, so staying on the floor does not retrigger it.
 */
using UnityEngine;

public class ParticleCollisionTrigger : MonoBehaviour 
{	
	SoundEffects _SoundEffects;

	bool colLastFrame;



	// Use this for initialization
	void Start () 
	{
		_SoundEffects = FindObjectOfType<SoundEffects>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		colLastFrame = false;
	}

	void TriggerParticles()
	{
		ParticleSystem emitter = GetComponent<ParticleSystem>();
		
		Vector3 rot = Vector3.zero;
		// Each of x and y falls in -0.475..0.475 before normalising, so the direction is random
		// within the xy plane.
		rot.x += (Random.value - 0.5f) * 0.95f;
		rot.y += (Random.value - 0.5f) * 0.95f;
		rot.Normalize();
		rot *= 1.0f;
		Color32 col = new Color32(255,255,255,255);
		for(int i = 0; i < 5; i++)
		{
			Vector3 pos = transform.position;
			// The offsets fall in 0..0.75 and only in +x and +y, so the burst sits up and to the
			// right of the object.
			pos.x += (Random.value) * 0.75f;
			pos.y += (Random.value) * 0.75f;
			// The size falls between 0.5 and 1, and each particle lives 0.5 seconds.
			float scale = 1f-(Random.value * 0.5f);

			emitter.Emit(pos, rot, scale, 0.5f, col);
		}
	}

	void OnCollisionStay(Collision collisionInfo)
	{
		
		if(collisionInfo.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast") ||
		   collisionInfo.gameObject.layer == LayerMask.NameToLayer("GrabOnly"))
		{
			return;
		}
		colLastFrame = true;

	}
		void OnCollisionEnter(Collision collisionInfo)
	{
		
		if(collisionInfo.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast") ||
		   collisionInfo.gameObject.layer == LayerMask.NameToLayer("GrabOnly"))
		{
			return;
		}

		//already triggerd last frame (ie never left the floor);
		if(colLastFrame == true) 
			return;

		colLastFrame = true;

		TriggerParticles();
		_SoundEffects.PlaySound(SoundEffects.SoundEffect.Footsteps);
	}


}
