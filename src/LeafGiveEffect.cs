/*
 * Emits one white particle every eleven frames until the count given to GiveDiamonds runs out.
 * RemainingDiamonds reports how many are still queued, and each call replaces the pending count
 * rather than adding to it.
 */
using UnityEngine;

public class LeafGiveEffect : MonoBehaviour {
	int _LeavesToGive = 0;

	int frameDelay = 0;

	// Use this for initialization
	void Start () {
	
	}

	public void GiveDiamonds(int amount)
	{
		_LeavesToGive = amount;
	}

	public int RemainingDiamonds()
	{
		return _LeavesToGive;
	}

	// Update is called once per frame
	void Update () {
		if (_LeavesToGive > 0) {
			if(frameDelay <= 0)
			{
				// Ten decrements follow each emission, so the next emission comes on the eleventh
				// frame.
				frameDelay = 10;
				_LeavesToGive--;
				
				ParticleSystem system = GetComponent<ParticleSystem>();
				
				Color32 col = new Color32(255, 255, 255, 255);
				
				Vector3 vel = new Vector3(6.5f, 10.0f, 0);
				
				
				system.Emit (transform.position, vel, 0.5f, 1.9f, col);

			}
			else
			{
				frameDelay--;
			}
		}
	}
}
