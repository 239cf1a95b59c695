/*
 * Detects the ball reaching a goal through a trigger, a collision start or an ongoing contact. It
 * reports the goal to SpaceBallManager and plays a clap. goalActive is only set true in Start, so
 * each goal instance scores at most once.
 */
using UnityEngine;

public class SpaceBallGoal : MonoBehaviour
{

	public int TeamID;
	bool goalActive = true;


	/// <summary>
	/// Ships that own this goal; GoalScored awards a point to every player ID not listed here.
	/// </summary>
	public SpaceShip[] Players;
	// Use this for initialization
	void Start () 
	{
		goalActive = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		SpaceBall ball = other.GetComponent<SpaceBall>();
		if (ball && goalActive == true)
		{
			GameObject.FindObjectOfType<SpaceBallManager>().GoalScored(this);
			GameObject.FindObjectOfType<SoundEffects>().PlaySound(SoundEffects.SoundEffect.Clap);
			goalActive = false;
		}
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		SpaceBall ball = collisionInfo.collider.GetComponent<SpaceBall>();
		if (ball && goalActive == true)
		{
			GameObject.FindObjectOfType<SpaceBallManager>().GoalScored(this);
			GameObject.FindObjectOfType<SoundEffects>().PlaySound(SoundEffects.SoundEffect.Clap);
			goalActive = false;
		}
	}
	void OnCollisionStay(Collision collisionInfo)
	{
		SpaceBall ball = collisionInfo.collider.GetComponent<SpaceBall>();
		if (ball && goalActive == true)
		{
	
			GameObject.FindObjectOfType<SpaceBallManager>().GoalScored(this);
			GameObject.FindObjectOfType<SoundEffects>().PlaySound(SoundEffects.SoundEffect.Clap);
			goalActive = false;
		}
	}
}
