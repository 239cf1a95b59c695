using UnityEngine;

/// <summary>
/// Sits on a leg collider so balloons and checkpoints can reach the owning controller.
/// </summary>
public class LegsCollisionLink : MonoBehaviour {

	public MrLegController _Controller;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
