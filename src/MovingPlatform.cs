using UnityEngine;

/// <summary>
/// Requires a GravityCentre in the scene; from and to are world positions.
/// </summary>
public class MovingPlatform : MonoBehaviour 
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 delta = Vector3.zero;

	public float speed = 1.0f;


	float _t;
	bool _mode;
	// Use this for initialization


	GravityCentre gravCentre;

	void Start () 
	{
		gravCentre = FindObjectOfType<GravityCentre>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 pos = transform.position;
		// Position is set from _t before it advances, so the shown position trails _t by one
		// frame.
		transform.position = Vector3.Lerp(from, to, _t);




		// Same bounce as MovingObject: reversal happens in the step that crosses 0 or 1.
		if(_mode == false)
		{
			_t -= Time.deltaTime * speed;
			if(_t < 0)
			{
				_mode = true;
			}
		}
		
		if(_mode == true)
		{
			_t += Time.deltaTime * speed;
			if(_t > 1f)
			{
				_mode = false;
			}
		}

		//update the delta
		delta = transform.position - pos;

		//maust be execute later on so	 we  ediot absolute values in inspector
		gravCentre.OrientToFloor(gameObject);
	}
}
