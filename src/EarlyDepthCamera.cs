//Creates a depth texture from a camera, and renders it with a custom shader.
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]

public class EarlyDepthCamera : MonoBehaviour {

    public Shader depthShader;
    public Material Mat;


    void Start () {

        // Set again in OnPreRender so the DepthNormals texture stays requested if other code
        // clears the flag.
        GetComponent<Camera>().depthTextureMode |= DepthTextureMode.DepthNormals;
    	
    }
    
    void OnPreRender()
    {
        GetComponent<Camera>().depthTextureMode |= DepthTextureMode.DepthNormals;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Mat is expected to sample the camera depth-normals texture.
        Graphics.Blit(source, destination, Mat);
    }
}
