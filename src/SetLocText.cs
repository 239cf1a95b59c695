/*
 * On start, fills the TextMesh on the same object with the localised string for the chosen key,
 * then passes that string's length to an optional scaler.
 */
using UnityEngine;

public class SetLocText : MonoBehaviour {
    public LocalisationManager.KeyIndexes _TextString;
    public bool reScaleChild;
    public LocScaleSystem childToScale;
    // Use this for initialization
    void Start()
    {
        TextMesh text = GetComponent<TextMesh>();
        text.text = LocalisationManager.GetLOCString(_TextString);
        // The scaler is told the final string length, so the text must be set first.
        if(childToScale)
        {
            childToScale.OnTextSet(text.text.Length);
        }
	}
}
