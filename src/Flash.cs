using UnityEngine;

public class Flash : MonoBehaviour {

	/// <summary>
	/// Toggles every second, moving the object between z = 1 and z = 100 to show and hide it.
	/// </summary>
	float TimeValue;
	bool FlashOn;

	// Use this for initialization
	void Start () {
	
		TimeValue = 0;

	}
	
	// Update is called once per frame
	void Update () {
	
		TimeValue+=Time.deltaTime;

		if (TimeValue>1.0f)
		{
			TimeValue = 0.0f;
			FlashOn = !FlashOn;
		}

		if (FlashOn)
		{
			Vector3 pos = transform.position;

			pos.z = 1;

			transform.position = pos;
		}
		else
		{
				Vector3 pos = transform.position;
			
			pos.z = 100;
			
			transform.position = pos;
		}

	}
}
