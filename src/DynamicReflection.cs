/*
 * Mirrors a source object below a water line and deactivates itself once the source is inactive.
 */
using UnityEngine;

public class DynamicReflection : MonoBehaviour 
{
	public GameObject _Source;
	public float waterHeight = 0f;
	public bool UpdatePos = false;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!_Source.activeSelf)
		{
			gameObject.SetActive(false);
		}

		if (UpdatePos)
		{
			Vector3 sourcePos = _Source.transform.position;
			sourcePos.y = -sourcePos.y;
			// Height becomes waterHeight minus the source height: y 3 with waterHeight 1 gives -2.
			sourcePos.y = sourcePos.y + waterHeight;

			transform.position = sourcePos;

			Quaternion look = _Source.transform.rotation;
			Vector3 axis;
			float angle;
			look.ToAngleAxis(out angle, out axis);
			angle+=180f;

			transform.rotation = Quaternion.AngleAxis(angle, axis);
		}
	}
}
