/*
 * Waits showTime seconds, then raises the alpha of the AutoFadePlane's shared material over about
 * one second and loads NextScreen when the fade runs out.
 */
using UnityEngine;

public class TimedScreenLoader : MonoBehaviour
{
    public string NextScreen;
    public float showTime = 2.0f;
	// Use this for initialization
    private AutoFadePlane fader;
    float fade = 1.0f;
	void Start () 
    {
        fader = Object.FindObjectOfType<AutoFadePlane>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        showTime -= Time.deltaTime;

        if (showTime < 0.0f)
        {
            MeshRenderer rend = fader.GetComponent<MeshRenderer>();
            fade -= Time.deltaTime;
            // Alpha climbs as fade drops; for example, fade 0.25 gives alpha 0.75.
            Color col = new Color(1, 1, 1, Mathf.Clamp01(1.0f - fade));
            rend.sharedMaterial.SetColor("_LightColour0", col); //LIT
            
            // The load waits until fade goes below zero, so the plane is fully opaque first.
            if(fade < 0.0f)
            {
                Application.LoadLevel(NextScreen);
            }
        }
	}
}
