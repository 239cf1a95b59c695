using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}

	/// <summary>
	/// Emits 20 black particles at pos with random x/y velocity within ±50, size 0.2 and lifetime 2
	/// seconds.
	/// </summary>
	public void Trigger(Vector3 pos)
	{
		Color32 col = new Color32(0,0,0,255);
		for(int i = 0; i < 20; i++)
		{
			Vector3 rot = new Vector3(Random.Range(-50f,50f), Random.Range(-50f,50f), 0);
			GetComponent<ParticleSystem>().Emit(pos, rot, 0.2f, 2f, col);
		}
	}


	// Update is called once per frame
	void Update ()
	{
	
	}
}
