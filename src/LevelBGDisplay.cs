using UnityEngine;

public class LevelBGDisplay : MonoBehaviour
{
    int prevID = -1;
    public Texture2D[] LevelTextures;
    LevelSelecter selector;

	// Use this for initialization
	void Start ()
    {
        selector = FindObjectOfType<LevelSelecter>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The texture is swapped only when the chosen level changes; levelID must be a valid index
        // into LevelTextures.
        if (selector.levelID != prevID)
        {
            // sharedMaterial changes the material asset shared by every renderer that uses it.
            GetComponent<MeshRenderer>().sharedMaterial.mainTexture = LevelTextures[selector.levelID];
        }
        prevID = selector.levelID;
	}
}
