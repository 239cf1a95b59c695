/*
 * While pickups are enabled, counts down PickupSpawnDelay seconds, then shows one of the first
 * four Pickups with a random type and restarts the count.
 */
using UnityEngine;

public class DodgeBallPickupSpawner : MonoBehaviour 
{
	public DodgeBallPickup[] Pickups;
	public float PickupSpawnDelay = 10f;
	float _countDown = 10f;

	// Use this for initialization
	void Start () 
	{
		_countDown = PickupSpawnDelay;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (MultiPlayerStaticData.EnablePickups)
		{
			_countDown -= Time.deltaTime;

			if (_countDown < 0f)
			{
				// spawn!
				int targetPickup = UnityEngine.Random.Range(0, 4);
				Pickups[targetPickup].Appear();
				// Range(1, 4) excludes 4, giving SpeedUp, JumpUp or Shield, never None.
				Pickups[targetPickup].SetType((DodgeBallPickup.DodgeBallPickupType)UnityEngine.Random.Range(1,4));
				_countDown = PickupSpawnDelay;
			}
		}
	}
}
