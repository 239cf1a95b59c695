using UnityEngine;

/// <summary>
/// Full-screen plane that fades a scene in: its colour's alpha goes from 1 to 0 over FadeTime,
/// then the component turns itself off and leaves the plane clear but in place. ScreenLoader and
/// TimedScreenLoader find it and reuse the plane for the fade out, setting the colour themselves
/// (TimedScreenLoader never shows it again, so it must stay active).
/// </summary>
public class AutoFadePlane : MonoBehaviour {

	/// <summary>
	/// Seconds the fade in takes.
	/// </summary>
	public float FadeTime = 1.0f;
	
	float _timer = 0.0f;
	Material _mat;
	
	// Use this for initialization
	void Start () {
		// The shared material, the same way the loaders write it.
		_mat = GetComponent<MeshRenderer>().sharedMaterial;
		_mat.SetColor("_LightColour0", new Color(1, 1, 1, 1));
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		_mat.SetColor("_LightColour0", new Color(1, 1, 1, Mathf.Clamp01(1.0f - (_timer / FadeTime))));
		
		// Done: only this component stops, so the loaders' own fade out still shows on the plane.
		if (_timer >= FadeTime)
		{
			enabled = false;
		}
	}
}
