/*
 * Passes every ship that enters this trigger to the race manager found at Start, which decides
 * whether it was that ship's expected checkpoint.
 */
using UnityEngine;

public class RocketRaceCheckPoint : MonoBehaviour
{
	private RocketRaceManager _Manager;
	
	void Start()
	{
		_Manager = FindObjectOfType(typeof(RocketRaceManager)) as RocketRaceManager;
	}
	
	void Update()
	{
		
	}
	
	
	void OnTriggerEnter(Collider collider)
	{
		// Only ship colliders count.
		SpaceShip player = collider.GetComponent<SpaceShip>();
		if (player)
		{
			_Manager.PlayerTriggeredCheckPoint(player, this);
		}
		
	
	}
}
