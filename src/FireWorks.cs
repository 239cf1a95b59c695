/*
 * About once a second, sends a burst of up to 100 particles from a random point within 100 units
 * of this object. Each particle gets a random direction and a speed between 10 and 150.
 */
using UnityEngine;

public class FireWorks : MonoBehaviour {
	float triggerTimer;
	// Use this for initialization
	void Start () {
	
	}

	public void Trigger (Vector3 pos)
	{
		ParticleSystem particles = GetComponent<ParticleSystem>();
		
		Color32 col = new Color32(255, 255, 255, 255 );
		
		for (int i = 0; i < 100; i++)
		{
			Vector3 dir = new Vector3(Random.Range(-150.0f,150.0f),Random.Range(-150.0f,150.0f),Random.Range(-150.0f,150.0f));
			// Near-zero vectors cannot be normalized reliably, so they are skipped and that burst
			// has fewer particles.
			if (dir.magnitude < 0.01f )
				continue;
			dir = dir.normalized*Random.Range(10.0f,150.0f);
			particles.Emit(pos,dir, 1.5f, 15.0f, col  );
		}
	}
	
	// Update is called once per frame
	void Update () {

		triggerTimer += Time.deltaTime;
	
		if (triggerTimer > 1)
		{
			Trigger (new Vector3(Random.Range(-100.0f,100.0f),Random.Range(-100.0f,100.0f),Random.Range(-100.0f,100.0f))+ transform.position);
			triggerTimer = 0.0f;
		}
	}
}
