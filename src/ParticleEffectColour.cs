using UnityEngine;

/// <summary>
/// Coloured burst, the bright counterpart of ParticleEffect: Trigger emits Count particles at a
/// point, each in a colour picked at random from Colours.
/// </summary>
public class ParticleEffectColour : MonoBehaviour {

	public int Count = 20;
	public float Speed = 50.0f;
	public float Size = 0.2f;
	public float LifeTime = 2.0f;
	
	public Color[] Colours = new Color[] {
		new Color(1.0f, 0.2f, 0.2f, 1.0f),
		new Color(1.0f, 0.8f, 0.1f, 1.0f),
		new Color(0.3f, 1.0f, 0.3f, 1.0f),
		new Color(0.2f, 0.6f, 1.0f, 1.0f),
		new Color(1.0f, 0.4f, 1.0f, 1.0f)
	};
	
	/// <summary>
	/// Velocities are random in x and y within plus or minus Speed, as in ParticleEffect. With no
	/// colours set the particles are white.
	/// </summary>
	public void Trigger(Vector3 pos)
	{
		ParticleSystem pfx = GetComponent<ParticleSystem>();
		
		for (int i = 0; i < Count; i++)
		{
			Color col = Color.white;
			if (Colours != null && Colours.Length > 0)
			{
				col = Colours[Random.Range(0, Colours.Length)];
			}
			
			Vector3 vel = new Vector3(Random.Range(-Speed, Speed), Random.Range(-Speed, Speed), 0);
			pfx.Emit(pos, vel, Size, LifeTime, col);
		}
	}
}
