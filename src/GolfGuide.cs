/*
 * Draws the predicted shot on a LineRenderer. Each of its ten points advances five 1/60 s steps
 * using the same gravity and 0.999 damping as GolfBall. A sphere cast checks each segment, and the
 * path stops at the first hit.
 */
using UnityEngine;

public class GolfGuide : MonoBehaviour {

	LineRenderer _line;
	GravityCentre gravCentre;
	// Use this for initialization
	void Start () {
		_line = GetComponent<LineRenderer>();
		gravCentre = FindObjectOfType<GravityCentre>();
	}
	
	public void ShowTrajectory(Vector3 from, Vector3 dir, float power)
	{
		int linePosCount = 10;
		Vector3 currentPos = from;
		Vector3 velocity = dir * power;
		
		bool hit = false;
		
		for (int j = 0; j < linePosCount; ++j)
		{
			Vector3 prevPos = currentPos;
			_line.SetPosition(j,  currentPos);
			if (!hit)
			{
					
				for (int i = 0; i < 5; ++i)
				{
					currentPos += velocity * (1f / (60f));
					// No deltaTime factor here, which matches GolfBall's deltaTime * 60 at 60 fps.
					velocity -= gravCentre.GravDir(currentPos);
					velocity *= 0.999f;
				}
					
				Vector3 stepDelta = currentPos - prevPos;
					
				Ray raytracer = new Ray(prevPos, stepDelta.normalized);
				RaycastHit hitLocation;
				// Ignores the GolfBall layer so the cast does not hit the ball itself.
				int layerMask = ~(1 << LayerMask.NameToLayer("GolfBall"));
					
				if (Physics.SphereCast(raytracer, 0.225f, out hitLocation, stepDelta.magnitude, layerMask))
				{
					// After a hit currentPos stops moving, so the remaining points all repeat the
					// hit point.
					currentPos = hitLocation.point;
					hit = true;
				}
			}
		}
	}

	void Update () {
	}
}
