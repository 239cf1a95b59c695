/*
 * Counts delay down each frame and loads sceneName once it reaches zero. A zero or negative delay
 * loads it on the first frame.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour {

	public string sceneName = string.Empty;
	public float delay;
	
	void Start () {
	
	}
	
	void Update()
	{
		delay -= Time.deltaTime;

		if (delay <= 0)
		{
			Application.LoadLevel(sceneName);
		}
	}
}
