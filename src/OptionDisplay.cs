using UnityEngine;

public class OptionDisplay : MonoBehaviour
{
	public OptionType _Type;

	Vector3 OrigPos;

	/// <summary>
	/// Separate type from OptionToggle.OptionType despite matching members.
	/// </summary>
	public enum OptionType
	{
		Music,
		Sound
	}

	// Use this for initialization
	void Start () 
	{
		OrigPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
