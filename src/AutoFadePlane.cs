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
	
	// Use this for initialization
	void Start () {
		_timer = 0.0f;
		SetAlpha(1.0f);
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		
		float alpha = 1.0f;
		if (FadeTime > 0.0f)
		{
			alpha = 1.0f - (_timer / FadeTime);
		}
		else
		{
			alpha = 0.0f;
		}
		
		SetAlpha(Mathf.Clamp01(alpha));
		
		// Done: only this component stops, so the loaders' own fade out still shows on the plane.
		if (_timer >= FadeTime)
		{
			enabled = false;
		}
	}
	
	/// <summary>
	/// Writes the shared material, the same way the loaders do.
	/// </summary>
	void SetAlpha(float alpha)
	{
		MeshRenderer rend = GetComponent<MeshRenderer>();
		if (rend && rend.sharedMaterial)
		{
			rend.sharedMaterial.SetColor("_LightColour0", new Color(1, 1, 1, alpha));
		}
	}
}
