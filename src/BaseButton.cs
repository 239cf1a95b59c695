using UnityEngine;

/// <summary>
/// Base of every menu button. MenuSelecter sets Selected on the highlighted button each frame,
/// sets Triggered when Fire1 first presses it, numbers it through buttonIndex and pulses its scale
/// around OriginalScale. Subclasses override OnPress and OnPressRelease for their action.
/// </summary>
public class BaseButton : MonoBehaviour {

	/// <summary>
	/// True while MenuSelecter has this button highlighted.
	/// </summary>
	public bool Selected = false;
	
	/// <summary>
	/// Set by MenuSelecter on the first press, so the select sound plays once until the highlight
	/// moves away and back.
	/// </summary>
	public bool Triggered = false;
	
	/// <summary>
	/// The button's slot in MenuSelecter._Buttons, written by MenuSelecter.Start.
	/// </summary>
	public int buttonIndex = 0;
	
	Vector3 _originalScale = Vector3.one;
	bool _scaleTaken = false;
	
	/// <summary>
	/// The unpulsed local scale. Taken in Awake and again in BaseInit; a subclass that declares its
	/// own Awake hides this one, so the first read takes it if neither has run yet.
	/// </summary>
	public Vector3 OriginalScale
	{
		get
		{
			if (!_scaleTaken)
			{
				TakeOriginalScale();
			}
			return _originalScale;
		}
	}
	
	void Awake () {
		TakeOriginalScale();
	}
	
	void TakeOriginalScale()
	{
		_originalScale = transform.localScale;
		_scaleTaken = true;
	}
	
	/// <summary>
	/// Called from a subclass's Start: takes the scale the scene gave the button and clears the
	/// press state.
	/// </summary>
	public void BaseInit()
	{
		TakeOriginalScale();
		Selected = false;
		Triggered = false;
	}
	
	/// <summary>
	/// Called when Fire1 goes down on the highlighted button. Does nothing here.
	/// </summary>
	public virtual void OnPress()
	{
	}
	
	/// <summary>
	/// Called right after OnPress on the same frame; most buttons act here. Does nothing here.
	/// </summary>
	public virtual void OnPressRelease()
	{
	}
}
