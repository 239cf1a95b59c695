/*
 * Each frame, keeps this object at its starting position while the current level of levelType is
 * unlocked, and otherwise moves it 1000 units along world z.
 */
using UnityEngine;

public class RequireTimeDisplay : MonoBehaviour
{
	public GameLevelType levelType;
	
	private Vector3 nearPos = new Vector3(0.0f, 0.0f, 0.0f);
	private Vector3 awayPos = new Vector3(0.0f, 0.0f, 1000.0f);

	// Use this for initialization
	void Start ()
	{
		// Both positions are captured from wherever the object sits when Start runs.
		nearPos = transform.position;
		awayPos = transform.position + new Vector3(0.0f,0.0f,1000.0f);

	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( LevelUnlockLogic.IsLevelUnlocked( LevelUnlockLogic.GetCurrentLevel(levelType), levelType ) )
		{
			transform.position = nearPos;
		}
		else
		{
			transform.position = awayPos;
		}

	}
}
