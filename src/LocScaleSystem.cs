using UnityEngine;

/// <summary>
/// Keeps a localised label inside the space it was laid out for. SetLocText reports the length of
/// the text it set; past ReferenceLength characters the object shrinks in proportion, e.g. 20
/// characters against 10 gives half its original scale. Shorter texts keep the original scale.
/// </summary>
public class LocScaleSystem : MonoBehaviour {

	/// <summary>
	/// The number of characters the object's scene scale fits.
	/// </summary>
	public int ReferenceLength = 10;
	
	Vector3 _originalScale = Vector3.one;
	
	void Awake () {
		_originalScale = transform.localScale;
	}
	
	/// <summary>
	/// Always scales from the original, so setting a text again does not shrink it twice.
	/// </summary>
	public void OnTextSet(int length)
	{
		float scale = 1.0f;
		
		if (length > ReferenceLength && ReferenceLength > 0)
		{
			scale = (float)ReferenceLength / length;
		}
		
		transform.localScale = _originalScale * scale;
	}
}
