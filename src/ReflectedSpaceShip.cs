/*
 * Keeps this object as a reflection of a SpaceShip every frame: the new y is waterHeight minus the
 * source y, so a source at 3 with waterHeight 1 gives -2.
 */
using UnityEngine;

public class ReflectedSpaceShip : MonoBehaviour
{

    public SpaceShip _source;

    public float waterHeight;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 targetPos = _source.transform.position;
        targetPos.y = - targetPos.y;
        targetPos.y += waterHeight;

        transform.position = targetPos;
        float angle =0.0f;
        Vector3 axis;
        _source.transform.rotation.ToAngleAxis(out angle, out axis);
        // The rotation adds 180 degrees about the source's own rotation axis.
        angle += 180.0f;
        transform.rotation = Quaternion.AngleAxis(angle, axis);
	}
}
