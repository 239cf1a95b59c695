/*
 * A position-based Verlet particle. Velocity is implied by m_CurrentPos minus m_OldPos, and Update
 * steps it forward scaled by the shared static time fractions. The collision helpers sweep from a
 * start point to a target point, then push the target out of overlaps. CollisionCheck stores its
 * correction in shift instead of applying it, so a VerletSystem can apply one combined shift.
 */
using UnityEngine;

public class VerletParticle
{
    public bool PositionLock;
    public bool NoCollision;

    public bool logHits;

    public Vector3 m_CurrentPos = new Vector3();
    public Vector3 m_OldPos = new Vector3();
    /// <summary>
    /// Set from m_OldPos in every Update, so collision sweeps start from the last pre-step
    /// position. ForceSafePos can override it.
    /// </summary>
    Vector3 m_SafeOldPos = new Vector3();

    public float m_Mass=1.0f;
    public float m_Radius=0.245f;
    public float m_Damping=0.99f;


    public Vector3 shift = Vector3.zero;

    /// <summary>
    /// Shared by every particle. Update divides by the previous fraction and multiplies by the
    /// current one, which rescales carried velocity when the step length changes.
    /// </summary>
    public static float _timeFrac = 1.0f;
    public static float _prevTimeFrac = 1.0f;


    public Vector3 SafeOldPos
    {
        get
        {
            return m_SafeOldPos;
        }
    }

    public void ForceSafePos(Vector3 pos)
    {
        m_SafeOldPos = pos;
    }

	/// <summary>
	/// Pushes both capsule ends by the same amount, for at most 4 passes, and returns only the
	/// moved posA. Hit is only ever set to true here, so the caller supplies its starting value.
	/// </summary>
	public Vector3 GetSafeCapsulePosition(Vector3 posA, Vector3 posB, float Radius, ref bool Hit )
	{
		Vector3 axis;
		float overlap;

		bool moved = true;
		int dec = 4;

		while (moved && dec>0)
		{
			dec--;
			moved = false;
			if (CollisionUtils.CapsuleColDetect(posA, posB, Radius, out axis, out overlap))
			{
				moved = true;
				float jiggle = 0.0001f;
				overlap = overlap + jiggle;
				posA += axis * overlap;
				posB += axis * overlap;
			
				Hit = true;
			}
		}

		return posA;
	}
	//Mov the particle out of the wall and agains the normal
	public Vector3 GetSafePosition(Vector3 pos, float Radius)
	{
		Vector3 axis;
		float overlap;
		if (CollisionUtils.SphereColDetect(pos, Radius, out axis, out overlap))
		{
			float jiggle = 0.0001f;
			overlap = overlap + jiggle;
			pos += axis * overlap;
		}
		return pos;
	}


    /// <summary>
    /// Sweeps a half-radius sphere from fromPos toward toPos. On a hit, it moves toPos back onto
    /// the hit surface's plane, then pushes it out of any remaining sphere overlap. This repeats
    /// while a push happened, for at most 5 passes.
    /// </summary>
    public Vector3 GetSafePositionPlus(Vector3 toPos, Vector3 fromPos, float Radius)
    {
		Vector3 axis;
		float overlap;
        // Excludes the Ignore Raycast, GrabOnly and Pickup layers from the sweep.
        int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast")
                         | 1 << LayerMask.NameToLayer("GrabOnly")
                         | 1 << LayerMask.NameToLayer("Pickup"));

        RaycastHit hit;

		bool moved = true;
		int dec = 4;
        while (moved)
        {
			if (dec < 0)
			{
				break;
			}
			dec--;


            moved = false;
            Vector3 delta = toPos - fromPos;
            // Scaling before normalizing keeps very small moves from normalizing to a zero
            // direction.
            Ray ray = new Ray(fromPos, (delta * 10000).normalized);

            float jiggle = Radius * 0.5f;
            if (Physics.SphereCast(ray, (Radius - jiggle), out hit, delta.magnitude, mask))
            {
                Vector3 hitPos = ray.direction * hit.distance + fromPos;

                float shift = Vector3.Dot(hit.normal, hitPos) - Vector3.Dot(hit.normal, toPos);
                // Clamped at zero, so toPos is only pushed out to the surface's side, never pulled
                // toward it.
                shift = Mathf.Clamp(shift, 0, 10000);
                toPos += hit.normal * shift;



				if (CollisionUtils.SphereColDetect(toPos, Radius, out axis, out overlap))
				{
					float jiggleB = 0.0001f;
					overlap = overlap + jiggleB;
					toPos += axis * overlap;
					moved = true;
				}
            }
            else if (CollisionUtils.SphereColDetect(toPos, Radius, out axis, out overlap))
			{
				float jiggleB = 0.0001f;
				overlap = overlap + jiggleB;
				toPos += axis * overlap;
				moved = true;
            }
        }

        return toPos;
    }

    /// <summary>
    /// Works like GetSafePositionPlus, but the plane shift is not clamped, and outAxis reports the
    /// last push direction, which is up if nothing was hit.
    /// </summary>
    public Vector3 GetSafePositionPlusAxis(Vector3 toPos, Vector3 fromPos, float Radius, out Vector3 outAxis)
    {
		Vector3 axis = new Vector3(0, 1, 0);
		outAxis = axis;
		float overlap;
        int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast")
                         | 1 << LayerMask.NameToLayer("GrabOnly")
                         | 1 << LayerMask.NameToLayer("Pickup"));

        RaycastHit hit;

		bool moved = true;
        int dec = 4;
		while (moved)
        {
            if (dec < 0)
            {
                Debug.Log("max itter exceeded");
                break;
            }
            dec--;


			moved = false;
			Vector3 delta = toPos - fromPos;
			Ray ray = new Ray(fromPos, (delta * 10000).normalized);

            float jiggle = Radius * 0.5f;
			if (Physics.SphereCast(ray, (Radius - jiggle), out hit, delta.magnitude, mask))
            {
				Vector3 hitPos = ray.direction * hit.distance + fromPos;

                float shift = Vector3.Dot(hit.normal, hitPos) - Vector3.Dot(hit.normal, toPos);
                toPos += hit.normal * shift;
				axis = hit.normal;
				outAxis = axis;


				if (CollisionUtils.SphereColDetect(toPos, Radius, out axis, out overlap))
				{
					outAxis = axis;


					float jiggleB = 0.0001f;
					overlap = overlap + jiggleB;
					toPos += axis * overlap;
					moved = true;
				}
            }
            else if (CollisionUtils.SphereColDetect(toPos, Radius, out axis, out overlap))
			{
				outAxis = axis;

				float jiggleB = 0.0001f;
				overlap = overlap + jiggleB;
				toPos += axis * overlap;
				moved = true;
            }
        }

        return toPos;
    }

	public void SafeCollisionCheck(float Radius){

		m_CurrentPos = GetSafePositionPlus(m_CurrentPos, m_SafeOldPos, Radius);

	}


	/// <summary>
	/// Samples 10 evenly spaced points toward the target and returns the last one before the first
	/// overlap. It returns from itself if the first sample already overlaps.
	/// </summary>
	Vector3 FindSafeRayHit(Vector3 from, Vector3 to, float rad){
        int step = 10;
        Vector3 best = from;
        for (int i = 0; i < step; i++)
        {
            Vector3 pos = Vector3.Lerp(from, to, (1.0f / step) * (i+1));
            if (!Physics.CheckSphere(pos, rad))
            {
                best = pos;
                
            }
            else
            {
                return best;
            }
        }

        return best;
	}

	public void CollisionCheck(){
        //sphere hit
		Vector3 newPos = GetSafePositionPlus(m_CurrentPos, m_SafeOldPos, m_Radius);
        // Only records the correction. ApplyShifts in VerletSystem applies it.
        shift = newPos - m_CurrentPos;
	}

    public Vector3 ShiftCheck(Vector3 from, Vector3 to)
    {
        //sphere hit
        to = GetSafePositionPlus(to, from, m_Radius);
        return to;
    }

	

	public void Update(){
		Vector3 velocity = new Vector3();
		// Motion is kept in the z = 0 plane before velocity is derived.
		m_CurrentPos.z = 0;
		velocity = m_CurrentPos - m_OldPos;
		// Damping is blended in by _timeFrac. With _timeFrac 0.5, a velocity of 0.4 becomes 0.398,
		// and adding it at _timeFrac 0.5 moves the particle 0.199.
		velocity = Vector3.Lerp(velocity, velocity * m_Damping, Mathf.Clamp01(_timeFrac * 1));
		velocity /= _prevTimeFrac;
		m_OldPos = m_CurrentPos;

		m_SafeOldPos = m_OldPos;

		// Limits the carried displacement to 1 unit per step.
		float maxSpeed = 1;
		if(velocity.magnitude > maxSpeed){
			velocity.Normalize();
			velocity *= maxSpeed;
		}

		m_CurrentPos = m_CurrentPos + velocity * _timeFrac;
	}

	public void AddForces(Vector3 GravDir){
		if (!PositionLock)
		{
			// Adds displacement as 0.01 * t² * GravDir, so with t = 1 a unit GravDir moves the
			// particle 0.01.
			m_CurrentPos = m_CurrentPos + 1.0f * 0.01f * _timeFrac * _timeFrac * GravDir;
		}
	}
}
