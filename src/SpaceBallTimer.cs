using UnityEngine;

public class SpaceBallTimer : MonoBehaviour
{

	TextMesh _textMesh;
	// Use this for initialization
	void Start () 
	{
		_textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Whole seconds, truncated toward zero.
		_textMesh.text = LocalisationManager.GetLOCString(LocalisationManager.KeyIndexes.Time) + (int)SpaceBallManager.gameTime;
	}
}
