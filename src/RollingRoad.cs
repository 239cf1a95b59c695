using UnityEngine;

/// <summary>
/// Obstacle that moves 3 units toward the camera every frame, whatever the frame time. Only a time
/// scale below 0.01 or locked input stops it.
/// </summary>
public class RollingRoad : MonoBehaviour {

	Vector3 initialPosition;
	GameCharacter character;
	public bool canKill = true;
	// Use this for initialization
	void Start () {
		character = FindObjectOfType<GameCharacter>();
		initialPosition = transform.position;
	}

	public void Reset()
	{
		transform.position = initialPosition;
	}

	// Update is called once per frame
	void Update () 
	{
		if (FindObjectOfType<LevelLogic>().IsInputLocked())
		{
			return;
		}
		

		if (Time.timeScale < 0.01f)
		{
			return;	
		}

		Vector3 offset = new Vector3(0.0f, 0.0f, -3.0f);
		transform.position = transform.position + offset;

		// Past z -32 it reappears at a random x within ±50, at z 1000, with size 5 to 25. This
		// happens only in the finale's Main state; otherwise it keeps moving.
		if (transform.position.z < -32.0f)
		{
			FinalLevelLogic logic = FindObjectOfType<FinalLevelLogic>();
			if (logic.GetState() == FinalLevelLogic.FinalLevelState.Main)
			{
				Vector3 newPos = new Vector3(Random.Range(-50.0f, 50.0f) , 0, 1000.0f);
				transform.position = newPos;
				float newScale = Random.Range(-10.0f, 10.0f) + 15.0f;
				transform.localScale = Vector3.one * newScale;
			}

			
			
		}

		Vector3 offsetFromCharacter = character.transform.position - transform.position;

		// A hit means the character is within half the x scale of the centre. Every road then
		// resets and the character dies.
		if (offsetFromCharacter.magnitude < transform.localScale.x * 0.5f && canKill)
		{
			Reset();
			RollingRoad[] roads = FindObjectsOfType<RollingRoad>();
			foreach (RollingRoad road in roads)
			{
				road.Reset();
			}

			character.alive = false;
		}
	}
}
