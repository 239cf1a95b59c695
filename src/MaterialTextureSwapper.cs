/*
 * Switches the main texture of each listed material between two texture sets, and is kept across
 * scene loads.
 */
using UnityEngine;

public class MaterialTextureSwapper : MonoBehaviour {

	public Material[] SrcMaterials;
	public Texture2D[] TexturesA;
	public Texture2D[] TexturesB;
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Index j pairs each material with the texture at the same index; set 0 uses TexturesA, set 1
	/// uses TexturesB, and other values change nothing.
	/// </summary>
	public void SwapTextures(int TextureSet)
	{
		if (TextureSet == 0)
		{
			for (int j=0; j<SrcMaterials.Length; j++)
			{
				SrcMaterials[j].SetTexture("_MainTex", TexturesA[j]);
			}
		}
		
		if (TextureSet == 1)
		{
			for (int j=0; j<SrcMaterials.Length; j++)
			{
				SrcMaterials[j].SetTexture("_MainTex", TexturesB[j]);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
