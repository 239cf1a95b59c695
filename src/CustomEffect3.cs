/*
 * Runs each rendered frame of this camera through a material built from shaderRGB; the background,
 * HUD and game textures are bound to it once in Start. Every frame, OnRenderImage derives a
 * background scroll offset from the camera's rotation and position, then passes that offset, the
 * blend factor and an invert flag to the shader before blitting. In debug or cheat builds, the
 * Debug button toggles a flag that forces the HUD blend to zero.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
[ExecuteInEditMode()]
public class CustomEffect3 : MonoBehaviour
{

    public Shader shaderRGB; 

    private Material m_MaterialRGB;

	public Texture BGTexture;
	public Texture HudTexture;
	public Texture GameTexture;

	public float Distance = 1.0f;
	public float BlendFactor = 1.0f;

	private bool forceZeroHud = false;



    protected void Start()
    {
       	// Disabling here, before the material exists, stops the per-frame render callback from
       	// running for this component.
       	if(!SystemInfo.supportsImageEffects)
		{
            Debug.Log("ERROR, effect not supported");
            enabled = false;
            return;
        }

        m_MaterialRGB = new Material(shaderRGB);

        m_MaterialRGB.SetTexture("_BGTex", BGTexture);
        m_MaterialRGB.SetTexture("_blend1Tex", HudTexture);
        m_MaterialRGB.SetTexture("_blend2Tex", GameTexture);

    }

	void Update()
	{
		if(Debug.isDebugBuild || DebugOptions.CheatModeActive)
		{

			if(Input.GetButtonDown("Debug"))
			{
				Debug.Log("debug");
				forceZeroHud = !forceZeroHud;
							
				if(forceZeroHud == true)
				{
					BlendFactor = 0.0f;
				}
				else
				{
					BlendFactor = 1.0f;
				}
			}
		}
	}

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		Vector3 offset = Vector3.zero;
		// Euler angles arrive in the 0 to 360 range and are scaled so 90 degrees maps to 1; for
		// example, a pitch of 350 gives x = -3.89 before the position term.
		offset = transform.rotation.eulerAngles;
		offset.x = -offset.x;
		offset *= ( 1.0f / 90.0f );
		// World y shifts the x offset and world x shifts the y offset; for example, y = 10 with
		// Distance 2 adds 0.025.
		offset.x += (transform.position.y * 0.005f) / Distance;
		offset.y +=   (transform.position.x * 0.005f) / Distance;


		// Reapplied every frame so that BlendFactor stays at zero while the flag is set, whatever
		// else writes to it.
		if(forceZeroHud == true)
		{
			BlendFactor = 0.0f;
		}


		float inverter = ( LevelUnlockLogic.InvertColour ? 1 : 0);
		
		m_MaterialRGB.SetFloat("_Invert",inverter); 

        m_MaterialRGB.SetFloat("_BlendFactor", BlendFactor); 
		m_MaterialRGB.SetVector("_BGOffset",offset);

       	Graphics.Blit(source, destination, m_MaterialRGB);
   }
}
