/*
 * Offers itself to the scene's CharacterController2D as the grab swing on offer when the grab
 * point comes close, and withdraws when it is out of range.
 */
using UnityEngine;

public class GrabSwing : MonoBehaviour {

	CharacterController2D character;
	bool hasLeft = true;
	
	// Use this for initialization
	void Start ()
	{
		character = FindObjectOfType<CharacterController2D>();
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 loc = transform.position - character.GetGrabLocation();
		// Vertical distance counts at 75%, so the range reaches farther up and down.
		loc.y *= 0.75f;
		
		if (loc.sqrMagnitude < 3 * 3)
		{
			if (hasLeft)
			{
				character.availableGrabSwing = this;
				hasLeft = false;
			}
		}
		else if (character.availableGrabSwing == this)
		{
			character.availableGrabSwing = null;
		}
			
		// Re-arms only beyond about 3.16 units. Between 3 and 3.16 it is neither offered nor
		// re-armed, which stops it being offered again and again at the edge.
		if (loc.sqrMagnitude > 10)
		{
			hasLeft = true;
		}
		
	}
}
