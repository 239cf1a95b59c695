using UnityEngine;

/// <summary>
/// Holds only Radius. This class defines no behaviour of its own.
/// </summary>
public class InverseSphereCollision : MonoBehaviour 
{
	public float Radius = 1.0f;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
