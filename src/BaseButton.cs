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
	
	/// <summary>
	/// The unpulsed local scale, taken in Awake, so also for the buttons that never call BaseInit.
	/// </summary>
	[HideInInspector]
	public Vector3 OriginalScale = Vector3.one;
	
	void Awake () {
		OriginalScale = transform.localScale;
	}
	
	/// <summary>
	/// Called from a subclass's Start: takes the scale the scene gave the button and clears the
	/// press state.
	/// </summary>
	public void BaseInit()
	{
		OriginalScale = transform.localScale;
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
