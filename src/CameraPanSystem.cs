using UnityEngine;

/// <summary>
/// Camera path for FollowCam2D's Pan intro: glides through PanPoints in order over PanTime
/// seconds from the level's start, taking each point's position and rotation. With no points the
/// camera sits at this object's own pose.
/// </summary>
public class CameraPanSystem : MonoBehaviour {

	public Transform[] PanPoints;
	
	/// <summary>
	/// Seconds from the first point to the last; the default matches LevelLogic's 8 second intro.
	/// </summary>
	public float PanTime = 8.0f;
	
	float _timer = 0.0f;
	
	// Use this for initialization
	void Start () {
		_timer = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
	}
	
	public Vector3 GetCamPos()
	{
		int from, to;
		float t;
		if (!GetSegment(out from, out to, out t))
		{
			return transform.position;
		}
		return Vector3.Lerp(PanPoints[from].position, PanPoints[to].position, t);
	}
	
	public Quaternion GetCamRot()
	{
		int from, to;
		float t;
		if (!GetSegment(out from, out to, out t))
		{
			return transform.rotation;
		}
		return Quaternion.Slerp(PanPoints[from].rotation, PanPoints[to].rotation, t);
	}
	
	/// <summary>
	/// Splits the pan's progress into the pair of points it lies between, each pair taking an equal
	/// share of PanTime, e.g. with 3 points, half way through is exactly point 1. Past the end it
	/// holds the last point. False when there are no points.
	/// </summary>
	bool GetSegment(out int from, out int to, out float t)
	{
		from = to = 0;
		t = 0.0f;
		if (PanPoints == null || PanPoints.Length == 0)
		{
			return false;
		}
		
		int last = PanPoints.Length - 1;
		
		float progress = 1.0f;
		if (PanTime > 0.0f)
		{
			progress = Mathf.Clamp01(_timer / PanTime);
		}
		
		float along = progress * last;
		
		from = Mathf.Min(Mathf.FloorToInt(along), last);
		to = Mathf.Min(from + 1, last);
		t = along - from;
		return true;
	}
}
