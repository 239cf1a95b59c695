/*
 * Steers the finale rocket. Each fixed step reads the controls, then either pushes the rocket
 * forward in z while the manager's boost is on, or moves it within a bounded x–y area and tilts it
 * toward its motion. Exhaust particles are emitted while it is alive. Kill acts only once, hiding
 * the mesh and the _Woman object.
 */
using UnityEngine;

public class FinaleRocket : GameCharacter {

	controls _Controls;
	RocketFinaleLogic _manager;

	public GameObject _Woman;

	Vector3 Vel = Vector3.zero;

	// Use this for initialization
	void Start ()
	{
		_manager = FindObjectOfType<RocketFinaleLogic>();
		_Controls = new controls();
		_Controls.PlayerID = 0;
	}
	
	// controls
	void FixedUpdate()
	{
		
		_Controls.Update();
		// Scales per-step changes to a 60 Hz base, e.g. 1.2 with a 0.02 s fixed step.
		float timescale = Time.fixedDeltaTime*60.0f;
		
		if (_manager.RocketBoost)
		{
			Vector3 pos = transform.position;
			pos.z += 2;
			transform.position = pos;
		}
		else
		{
			Vector3 pos = transform.position;
			Vel.y += _Controls.Y*0.75f*timescale;
			Vel.x += _Controls.X*0.75f*timescale;
			pos += Vel*0.1f * timescale;
			pos.x = Mathf.Clamp(pos.x,-40.0f,40.0f);
			pos.y = Mathf.Clamp(pos.y,-30.0f,30.0f);
			transform.position = pos;
			// Damping is not scaled by timescale, so velocity loses 5% on every fixed step.
			Vel *= 0.95f;
			
			
			float maxSpeed = 12.0F;
			Vector3 dx = (Vel+Vector3.forward*maxSpeed);
			dx.Normalize();
			Vector3 Z = Vector3.Cross(Vector3.up,dx);
			Z.Normalize();
			Vector3 Y = Vector3.Cross(dx,Z);
			Y.Normalize();
			
			// Points the object's up axis along its travel (velocity plus 12 units forward). With
			// zero velocity, up faces world forward and forward faces world up.
			Quaternion tempq = Quaternion.LookRotation(Y,dx);
			
			transform.rotation = tempq;
		}
		
		if (alive)
		{
			TriggerParticles();
		}
	}

	void TriggerParticles ()
	{
		ParticleSystem particles = GetComponent<ParticleSystem>();
		
		Vector3 dir = -transform.up*5;
		dir.x += ( Random.value - 0.5f)*0.95f;
		dir.y += ( Random.value - 0.5f)*0.95f;
		dir.Normalize();
		dir *= 10;
		Color32 col = new Color32(255, 255, 255, 255 );
		
		for (int i = 0; i < 5; i++)
		{
			Vector3 pos = transform.position-transform.up*1;
			pos.x += ( Random.value - 0.5f)*0.75f;
			pos.y += ( Random.value - 0.5f)*0.75f;
			float size =1.5f - Random.value*0.5f;
			particles.Emit(pos,dir, size, 0.5f, col  );

		}
	}


	public override void Kill ()
	{
		if (alive)
		{
			alive = false;
			GetComponent<MeshRenderer>().enabled = false;
			_Woman.SetActive(false);
			
			FindObjectOfType<ParticleEffect>().Trigger(transform.position);
		}
	}
}
