/*
 * Moves a tunnel piece along -z while the finale logic allows scrolling. Once it passes z -200
 * with respawning on, it jumps 2200 units forward. Obstacle pieces get a new slab with a random
 * gap each time they jump, and they kill any GameCharacter they touch. Nothing moves while input
 * is locked.
 */
using UnityEngine;

public class ShipTunnelSection : MonoBehaviour {


	public enum SectionType 
	{
		eBGObject,
		eObsticalObject,
	}


	public SectionType _Type = SectionType.eBGObject;

	Vector3 initialPosition;
	RocketFinaleLogic _Manager;
	LevelLogic _Logic;
	// Use this for initialization
	void Start () 
	{
		initialPosition = transform.position;	
		_Manager = FindObjectOfType(typeof(RocketFinaleLogic)) as RocketFinaleLogic;	
		_Logic = FindObjectOfType(typeof(LevelLogic)) as LevelLogic;
	}

	public void Reset()
	{
		Debug.Log("resetting");
		transform.position = initialPosition;
	}

	// Update is called once per frame
	void Update () 
	{
		if (_Logic.IsInputLocked())
		{
			return;
		}



		Vector3 offset = new Vector3(0.0f, 0.0f, -5.0f);

		if (Time.deltaTime < 0.0001f)
		{
			offset *= 0.0f;
		}
		if (_Manager._Scroll)
		{
			// The speed is scaled to frame time: 5 units per 60th of a second, or 300 units per
			// second.
			transform.position = transform.position + offset * Time.deltaTime * 60.0f;
		}

		if (transform.position.z <= -200.0f && _Manager._Respawn)
		{
			Vector3 newPos = new Vector3 (transform.position.x, transform.position.y, transform.position.z + 2200.0f);

			//Give the object its obsticals
			if (_Type == SectionType.eObsticalObject)
			{
				// Random.Range with ints excludes the maximum, so gapWidth is 1 to 6 and
				// orientation is 0 or 1.
				int gapWidth = Random.Range(1, 7);

				int orientation = Random.Range(0, 2);

				if (orientation == 0)
				{
					transform.rotation = Quaternion.identity;
					newPos.x = 0;
					// 12/2 is integer 6, so y = 12*(g-3) - 6. That gives -30 for g=1 and 30 for
					// g=6, on a flat 90×12 slab.
					newPos.y = (12 * (gapWidth - 3)) - (12 / 2);
					transform.localScale = new Vector3(90, 12, 30);
				}
				else
				{
					transform.rotation = Quaternion.AngleAxis(90.0f, Vector3.forward);
					// 15/2 is integer 7, so x = 15*(g-3) - 7. That gives -37 for g=1 and 38 for
					// g=6, on a slab turned 90 degrees about z.
					newPos.x = (15 * (gapWidth - 3)) - (15/2);
					newPos.y = 0;
					transform.localScale = new Vector3(70, 15, 30);
				}


			}

			transform.position = newPos;

		}
	}

	void OnCollisionEnter(Collision collisionInfo) 
	{
		if (_Type == SectionType.eObsticalObject)
		{
			GameCharacter character = collisionInfo.collider.gameObject.GetComponent<GameCharacter>();
			if (character)
			{
				character.Kill();
			}
		}	
	}

	/// <summary>
	/// Killing on every frame of contact, as well as on first touch, catches a character that is
	/// already touching when the piece wraps into place.
	/// </summary>
	void OnCollisionStay(Collision collisionInfo) 
	{
		if (_Type == SectionType.eObsticalObject)
		{
			GameCharacter character = collisionInfo.collider.gameObject.GetComponent<GameCharacter>();
			if (character)
			{
				character.Kill();
			}
		}	
	}
}
