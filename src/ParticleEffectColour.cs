using UnityEngine;

public class ParticleEffectColour : MonoBehaviour
{
	/// <summary>
	/// The coloured burst beside ParticleEffect's black one: emits 20 particles at pos with random
	/// x/y velocity within ±50, size 0.2 and lifetime 2 seconds, each in a random bright colour.
	/// </summary>
	public void Trigger(Vector3 pos)
	{
		for(int i = 0; i < 20; i++)
		{
			Color col = new Color(Random.Range(0.2f,1f), Random.Range(0.2f,1f), Random.Range(0.2f,1f), 1f);
			Vector3 rot = new Vector3(Random.Range(-50f,50f), Random.Range(-50f,50f), 0);
			GetComponent<ParticleSystem>().Emit(pos, rot, 0.2f, 2f, col);
		}
	}
}
