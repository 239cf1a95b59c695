/*
 * Raises the effect's blend factor from 0 to 1 over one second, after a half-second delay.
 */
using UnityEngine;

public class LateMenuFade : MonoBehaviour 
{
	private CustomEffect3 _effect;
	private float _fade = -0.5f;
	
	void Start () 
	{
		_effect = GetComponent<CustomEffect3>();
		_effect.BlendFactor = 0.0f;
		_fade = -0.5f;
	}

	void Update () 
	{
		_fade += Time.deltaTime;
		
		_effect.BlendFactor = Mathf.Clamp01(_fade);
	}
}
