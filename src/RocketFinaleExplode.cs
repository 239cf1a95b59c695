/*
 * Trigger emits up to 200 white particles at pos in random directions, with speeds from 10 to 150,
 * size 2.5 and lifetime 15.
 */
using UnityEngine;

public class RocketFinaleExplode : MonoBehaviour 
{
    // Use this for initialization
	void Start () 
    {
	
	}

    public void Trigger(Vector3 pos)
    {

        ParticleSystem system = this.GetComponent<ParticleSystem>();


        Color32 col = new Color32(255,255,255,255);

        for(int i=0 ; i< 200 ; ++i)
        {
            Vector3 vel = new Vector3( Random.Range(-150.0f, 150.0f), Random.Range(-150.0f, 150.0f), Random.Range(-150.0f, 150.0f) );
            // Near-zero random vectors are skipped before normalising, so a call may emit fewer
            // than 200 particles.
            if(vel.magnitude < 0.01f)
                continue;
            vel = vel.normalized * Random.Range(10.0f, 150.0f);
            system.Emit(pos, vel, 2.50f, 15.0f, col);
        }

    }
	
    // Update is called once per frame
	void Update () 
    {
        
	}
}
