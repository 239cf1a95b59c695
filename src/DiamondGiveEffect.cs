/*
 * Emits one particle for each diamond queued by GiveDiamonds, spread over frames.
 * RemainingDiamonds reports how many are still to come.
 */
using UnityEngine;

public class DiamondGiveEffect : MonoBehaviour {

	int _DiamondsToGive = 0;

	int frameDelay = 0;
	void Start () {	
	}

	public void GiveDiamonds(int amount)
	{
		// Replaces any count still pending rather than adding to it.
		_DiamondsToGive = amount;
	}

	public int RemainingDiamonds()
	{
		return _DiamondsToGive;
	}
	
	// Update is called once per frame
	void Update () {
		if(_DiamondsToGive>0)
		{
			if(frameDelay<=0)
			{
				// With 20 countdown frames between emissions, 3 diamonds go out on frames 1, 22
				// and 43.
				frameDelay = 20;
				_DiamondsToGive--;

				ParticleSystem system = GetComponent<ParticleSystem>();

				Color32 col = new Color32(255,255,255,255);
				Vector3 vel = new Vector3(-1.5f,10,1.0f);

				system.Emit(transform.position,vel,0.75f,2.2f,col);

			}else
			{
				frameDelay--;
			}



		}
	}
}
