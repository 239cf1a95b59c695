using UnityEngine;

/// <summary>
/// rigidbody that uses mr legs
/// </summary>
public class LeggyPhysical : MonoBehaviour {
	
	/// <summary>
	/// MrLegController to grab forces from
	/// </summary>
	public MrLegController mrLegs;
	
	UnityEngine.Vector3 _OldPos = UnityEngine.Vector3.zero;
	UnityEngine.Vector3 _CurrentPos = UnityEngine.Vector3.zero;
	
		
	/// <summary>
	/// Start this instance.
	/// </summary>
	 void Start() 
	{
		
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		// The factor 30 treats each frame as 1/30 s regardless of the real frame time.
		Vector3 vel = (transform.position -_OldPos)*30; // /dt
		// _OldPos becomes the last foot position set, so velocity tracks movement since then.
		_OldPos = _CurrentPos;
		body.velocity =vel;
	}
	
	/// <summary>
	/// Sets the foot position.
	/// </summary>
	/// <param name="pos">Position.</param>
	public void SetFootPos(Vector3 pos)
	{
		// Stores the position that Update uses as the previous one.
		_CurrentPos = pos;
		transform.position = pos;
}
}
