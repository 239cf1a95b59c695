/*
 * Renders a 32x32 greyscale image on the CPU and shows it as the main texture of this object's
 * material. Start fills the buffer with black and binds it. Each Update casts one ray per pixel
 * from the main camera, marches 40 samples along each ray through a height field read from
 * SourceTexture, and writes the averaged red value as the pixel's brightness.
 */
using UnityEngine;

public class RayTracer : MonoBehaviour 
{
    public Texture2D backBuffer;

    public Texture2D SourceTexture;

    public Material sourceMat;

	// Use this for initialization
	void Start () 
    {
        backBuffer = new Texture2D(32,32, TextureFormat.RGB24, false, false );
        for (int x = 0 ; x < backBuffer.width ; x++ )
        {
            for (int y = 0 ; y < backBuffer.height ; y++ )
            {
                Color col = new Color();
                col = Color.black;
                backBuffer.SetPixel(x, y, col);
            }
        }

        // Apply uploads the pixels written by SetPixel to the GPU; without it, the texture shown
        // would not reflect them.
        backBuffer.Apply();

        this.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = backBuffer;
	}
	
	// Update is called once per frame
	void Update () 
    {
        Vector3 source = Camera.main.transform.position;
        // Negating up and right flips the image on both axes. Halving forward puts the image plane
        // at distance 0.5 with a half-width of 0.5, which gives about a 90-degree field of view.
        Vector3 camUp = -Camera.main.transform.up;
        Vector3 camRight = -Camera.main.transform.right;
        Vector3 camForward = 0.5f*Camera.main.transform.forward;

        for (int y = 0 ; y < backBuffer.height ; y++ )
        {
            for (int x = 0 ; x < backBuffer.width ; x++ )
            {
                // dx runs from -0.5 at x = 0 to 0.46875 at x = 31; dy does the same.
                float dx = ((float)x/backBuffer.width  )   -   0.5f;
                float dy = ((float)y/backBuffer.height )   -   0.5f;

                Vector3 src = source;
                Vector3 dir = camForward + camRight * dx + camUp * dy;

                // Marching starts five direction lengths out from the camera.
                Vector4 result = RayMarchAlt(src + 5.0f * dir, dir);


                Color col = new Color(result.x, result.x, result.x);
                backBuffer.SetPixel(x, y, col);
            }

        }

        backBuffer.Apply();
	}

    Vector4 noise3DAlt(Vector3 pos, Vector3 BGColour)
    {
        // World x and z are scaled by 0.051 into texture coordinates, so one texture repeat spans
        // about 19.6 world units.
        const float scaleFactor = 0.051f;

        Color target = SourceTexture.GetPixelBilinear(pos.x*scaleFactor, pos.z*scaleFactor);
        Vector4 colSample = new Vector4(target.r, target.g, target.b, target.a);

        // A sample counts only below a height of red times 10; with red 0.3 the height is 3, so a
        // point at y = 4 contributes zero.
        if(pos.y > target.r * 10.0f)
            colSample = Vector4.zero;

        return colSample;
    }

 
    Vector4 RayMarchAlt(Vector3 origin, Vector3 dir)
    {
        Vector4 total = Vector4.zero;
        Vector3 posHack = Vector3.zero;
 
        //start at the cam, work away
        Vector4 BGColour = Vector4.one * 0.5f;
        for (int i = 0; i < 40; i++)
        {
            total += noise3DAlt(origin + posHack, BGColour);
            // The direction is scaled after each step, so each step is 5% longer than the one
            // before; the 40th step is about 6.7 times the first.
            posHack += dir * 0.25f;
            dir *= 1.05f;
        }
 
        // Dividing by the fixed count of 40 keeps the result in 0 to 1 when the texture values are
        // in that range.
        Vector4 finalColour = total / 40.0f;
        return finalColour;
    }

    Vector4 RayCast (Vector3 origin, Vector3 dir)
    {
        const float scaleFactor = 0.051f;

        dir = dir.normalized;
        float intsec = origin.y / dir.y;
        Vector3 intersectionPoint = origin + dir * intsec;

        Color target = SourceTexture.GetPixelBilinear(intersectionPoint.x*scaleFactor, intersectionPoint.z*scaleFactor);

        if(intsec > 0.0f)
            target = Color.black;

        return new Vector4(target.r,target.r,target.r,target.r);
        
    }
}
