/*
 * Shows a power-up that grows in while enabled and faces the camera by turning only about its own
 * right axis. When a CharacterController2D touches it, that character receives its type and the
 * power-up shrinks away.
 */
using UnityEngine;



public class DodgeBallPickup : MonoBehaviour 
{

	public enum DodgeBallPickupType
	{
		None,
		SpeedUp,
		JumpUp,
		Shield
	}


	public DodgeBallPickupType _Type = DodgeBallPickupType.SpeedUp;
	public Material[] typeMats;

 	bool _Enabled;
	float currentScale;
	float defaultScale = 2f;

	void Start () 
	{
	
	}

	public void Collect()
	{
		_Enabled = false;
		currentScale = 1f;
	}

	public void Appear()
	{
		_Enabled = true;
		transform.localScale = Vector3.zero;
		currentScale = 0f;
		gameObject.SetActive(true);
	}

	public void SetType(DodgeBallPickupType type)
	{
		_Type = type;
		// The material index is the enum value minus one, so SpeedUp uses typeMats[0] and None has
		// no entry.
		GetComponent<MeshRenderer>().sharedMaterial = typeMats[(int)type - 1];
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_Enabled)
		{
			if (currentScale < defaultScale)
			{
				// Grows 0.1 per frame and reaches the default 2 after 20 frames.
				currentScale += 0.1f;
				currentScale = Mathf.Clamp(currentScale, 0f, defaultScale);
			}

			// align with camera

			// get cam vector
			Vector3 dirToCam = Camera.main.transform.position - transform.position;
			
			// make perpendicular to gravity
			dirToCam -= transform.right * Vector3.Dot(transform.right, dirToCam);
			dirToCam.Normalize();
			
			Vector3 orthoDir = Vector3.Cross(dirToCam, transform.right);
			
			transform.rotation = Quaternion.LookRotation(dirToCam, orthoDir);

		}
		else if (currentScale > 0f)
		{
			// After Collect sets the scale to 1, about ten frames of shrinking pass before the
			// object deactivates.
			currentScale -= 0.1f;

			if (currentScale <= 0f)
			{
				gameObject.SetActive(false);
			}

			currentScale = Mathf.Clamp(currentScale, 0f, defaultScale);
		}

		transform.localScale = Vector3.one * currentScale;
	}

	
	void OnTriggerEnter(Collider collider)
	{
		if (_Enabled)
		{
			CharacterController2D player = collider.transform.GetComponent<CharacterController2D>();
			
			if (player)
			{
				player.AddPickup(_Type);
				Collect();
			}
		}
	}
}
