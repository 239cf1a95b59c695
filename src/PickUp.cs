/*
 * Collectible that reacts to trigger entry by the cached player's collider or by anything on the
 * Ignore Raycast layer, but only while that player is alive. On pickup it sets collected, plays
 * the Collect sound and triggers particles at its position when those exist, then deactivates
 * itself. Start moves it onto the Pickup layer and caches a GameCharacter found in the scene.
 */
using UnityEngine;

public class PickUp : MonoBehaviour 
{
	

	public bool collected;

	GameCharacter player;

	// Use this for initialization
	void Start () 
	{
		player = FindObjectOfType<GameCharacter>();

		gameObject.layer = LayerMask.NameToLayer("Pickup");
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnTriggerEnter(Collider other)
	{
		// With no character found, or a dead one, nothing can be collected.
		if(player && player.alive)
		{
			if(other.GetComponent<Collider>().transform == player.transform || other.GetComponent<Collider>().gameObject.layer == LayerMask.NameToLayer("Ignore Raycast"))
			{
				collected = true;

				SoundEffects sound = FindObjectOfType<SoundEffects>();
				ParticleEffect particle = FindObjectOfType<ParticleEffect>();

				if(sound)
				{
					sound.PlaySound(SoundEffects.SoundEffect.Collect);
				}

				if(particle)
				{
					particle.Trigger(transform.position);
				}

				gameObject.SetActive(false);
			}
		}
	}
}
