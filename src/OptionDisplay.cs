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
		float vol = (_Type == OptionType.Music) ? GameOptions.MusicVol : GameOptions.SoundVol;
		// Shown where it was placed while its volume is on; moved 1000 units away while off.
		transform.position = (vol > 0.0f) ? OrigPos : OrigPos + new Vector3(0.0f, 0.0f, 1000.0f);
	}
}
