using UnityEngine;

/// <summary>
/// Marker: CharacterController2D will not hang on to a collider whose object carries this.
/// </summary>
public class CantGrab : MonoBehaviour {
}
