/*
 * Base for player characters: keeps the player number and alive flag; ForcePosition zeroes z, Kill
 * clears alive.
 */
using UnityEngine;

public class GameCharacter : MonoBehaviour {
	public int PlayerID = 0;
	public bool alive = true;
	public virtual void Respawn() {
		
	}
	
	public virtual void ForcePosition(Vector3 position) {
		position.z = 0;
		transform.position = position;
	}
	
	public virtual void Kill() {
		alive = false;
	}
}
