using UnityEngine;

public class CollisionUtils  {
	
	/// <summary>
	/// find the closest point and axis on a bounding box to a capsule
	/// </summary>
	/// <param name="colObject">bounding box</param>
	/// <param name="PosA">Start of capsule</param>
	/// <param name="PosB">End of capsule</param>
	/// <param name="rad">Radius of capsule</param>
	/// <param name="axis">closest axis on BB</param>
	/// <param name="distance">distance MTV</param>
	/// <returns></returns>
	public static bool CapsuleColDetectBox( BoxCollider colObject, Vector3 PosA, Vector3 PosB, float rad, 
		out Vector3 axis, out float distance )
	{
		Quaternion rot = colObject.transform.rotation;
		
		// apply scale
		Vector3 boxPos = colObject.transform.position + rot*Vector3.Scale(colObject.transform.lossyScale, colObject.center);
		
		// Both capsule ends go into the box's frame, so the box can be treated as axis aligned
		// about the origin.
		Vector3 posA = Quaternion.Inverse(rot) * (PosA - boxPos);
		Vector3 posB = Quaternion.Inverse(rot) * (PosB - boxPos);
		
		
		// find axis to project onto
		
		// direction
		Vector3 dir = (posB-posA).normalized;
		// Only the in-plane perpendicular of the segment plus the box's local x and y are tested,
		// so z is ignored; for example dir (1,0,0) gives extra (0,1,0).
		Vector3 extra = new Vector3(-dir.y, dir.x, 0);
		Vector3[] axes = { extra, Vector3.up, Vector3.right };
		
		// apply scale
		Vector3 boxSize =0.5f*Vector3.Scale(colObject.transform.lossyScale,colObject.size );
		// Four corners in the local z=0 plane stand in for the box when projecting, matching the
		// 2D axis set.
		Vector3[] pos = { new Vector3(boxSize.x, boxSize.y, 0),
			new Vector3(-boxSize.x, -boxSize.y, 0),
			new Vector3(boxSize.x, -boxSize.y, 0),
			new Vector3(-boxSize.x, boxSize.y, 0),
			
		};
		float aMax, curMax, aMin, curMin, minOverlap;					
		aMax = -1000000;										
		curMax = -1000000;
		aMin = 1000000;
		curMin = 1000000;
		minOverlap = 10000;
		int axNum =0;
		for(int ax = 0; ax < axes.Length; ax++)
			
		{
			// project everything
			aMax = Mathf.Max( aMax,Vector3.Dot(axes[ax],posA));
			aMax = Mathf.Max( aMax,Vector3.Dot(axes[ax],posB));
			
			aMin =  Mathf.Min( aMin,Vector3.Dot(axes[ax],posA));
			aMin =  Mathf.Min( aMin,Vector3.Dot(axes[ax],posB));
			
			for(int curVert = 0; curVert < pos.Length; curVert++)
			{
				// project cur box vertices onto axis
				float curProj = Vector3.Dot(axes[ax], pos[curVert]);
				curMax = Mathf.Max(curMax,curProj);
				curMin = Mathf.Min(curMin,curProj);
			}
			
			
			// The capsule's projected span is widened by rad on both ends; a gap on any one axis
			// means no contact, so return at once.
			if(curMax < aMin - rad)
			{
				axis = Vector3.zero;
				distance = curMin-(aMax-rad);
				return false;
			}
			if(curMin > aMax + rad)
			{
				axis = Vector3.zero;
				distance = curMin-(aMax-rad);
				return false;
			}
			
			// Keep the smallest overlap seen so far; the sign of minOverlap records which side of
			// the box the capsule is on, so compare against its absolute value.
			if(aMax+rad - curMin < Mathf.Abs(minOverlap))
			{
				minOverlap = -( aMax+rad - curMin );
				axNum = ax;
			}
			if(curMax - (aMin-rad) < Mathf.Abs(minOverlap))
			{
				minOverlap = curMax - (aMin-rad) ;
				axNum = ax;
			}
			
			// Reset the running projections so the next axis starts fresh; without this the
			// extremes of earlier axes would leak into the next test.
			curMin = 1000000;
			curMax = -1000000;
			aMax = -1000000;
			aMin = 1000000;
		}
		// The chosen axis is in box space; rotate it back to world before returning.
		axis = axes[axNum];
		
		axis = rot*axis;
		distance = minOverlap;
		
		return true;
	} 
	/// <summary>
	/// closest point and axis on a sphere to a capsule
	/// </summary>
	/// <param name="colObject">sphere</param>
	/// <param name="PosA">Start of capsule</param>
	/// <param name="PosB">End of capsule</param>
	/// <param name="rad">Radius of capsule</param>
	/// <param name="axis">closest axis on BB</param>
	/// <param name="distance">distance MTV</param>
	/// <returns></returns>
	public static bool CapsuleColDetectSphere(SphereCollider colObject, Vector3 PosA, Vector3 PosB, float rad, 
		out Vector3 axis, out float distance )
	{
		float Radius;
		// get global scale
		Radius = Mathf.Max(Mathf.Max(colObject.transform.lossyScale.x, colObject.transform.lossyScale.y), colObject.transform.lossyScale.z) * colObject.GetComponent<SphereCollider>().radius;
		
		// parameter for checking segment point distance
		Vector3 spherePos = colObject.transform.position;
		Vector3 diff = PosA-colObject.transform.position;
		float posADist = diff.magnitude;
		Vector3 diff2 = PosB - colObject.transform.position;
		float posBDist = diff2.magnitude;
		
		// our radical axis
		Vector3 rAxis = (PosA-PosB).normalized;
		
		// clasmp branch to closest segment end, points
		float clamp = Vector3.Dot(spherePos, rAxis);
		float ptSegDist = 10000000;
		// In-plane normal of the segment; z is dropped, so this is only right for segments in the
		// xy plane.
		Vector3 newAxis = new Vector3(-rAxis.y, rAxis.x);
		// Use the perpendicular distance only when the sphere centre projects between the two ends
		// along rAxis, with PosA on the far side.
		if(Vector3.Dot(PosA, rAxis) > clamp && Vector3.Dot(PosB, rAxis) < clamp)
		{
			ptSegDist = Vector3.Dot(PosA, newAxis) - Vector3.Dot(spherePos, newAxis);
			if(ptSegDist < 0)
			{
				newAxis = -newAxis;
				ptSegDist = -ptSegDist;
			}
		}
		
		
		// Take the smallest of the perpendicular distance and the two end distances as the closest
		// approach.
		if(ptSegDist < posADist && ptSegDist < posBDist)
		{
			axis = newAxis;
			distance = Radius+rad-ptSegDist;
		}
		else if(posADist < posBDist)
		{
			axis = diff.normalized;
			distance = Radius+rad-posADist;
		}
		else
		{
			axis = diff2.normalized;
			distance =  Radius+rad-posBDist;
		}
		
		// A positive distance means penetration by that much along axis.
		if(distance > 0)
			return true;
		
		axis = Vector3.zero;
		distance = 0;
		return false;
		
	} 
	
	
	/// <summary>
	/// check for collider capsule collision
	/// </summary>
	/// <returns><c>true</c> if collision <c>false</c> otherwise.</returns>
	/// <param name="PosA">Position a.</param>
	/// <param name="PosB">Position b.</param>
	/// <param name="rad">Rad.</param>
	public static bool CapsuleColDetect(Vector3 PosA, Vector3 PosB, float rad, out Vector3 axis, out float distance)
	{
		// Skip these three layers in the overlap query.
		int layerMask = ~( 1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("GrabOnly") | 1 << LayerMask.NameToLayer("Pickup") ) ;
		// get position
		
		
		Vector3 sphereCenter = (PosA+PosB)/2f;
		// The broad phase sphere encloses the whole capsule: half the segment length plus rad.
		float sphereRad = (sphereCenter - PosA).magnitude + rad;
		
		// get possible colliders
		Collider[] colliders = Physics.OverlapSphere(sphereCenter, sphereRad, layerMask);
		
		// box, capsule, sphere
		for(int i =0; i < colliders.Length; i++)
		{
			// The first colliding box or sphere wins; other hits are not tested.
			if(colliders[i].GetComponent<BoxCollider>())
			{
				if(CapsuleColDetectBox(colliders[i].GetComponent<BoxCollider>(), PosA, PosB, rad , out axis, out distance))
					return true;
			}
			if(colliders[i].GetComponent<SphereCollider>())
			{
				if(CapsuleColDetectSphere(colliders[i].GetComponent<SphereCollider>(), PosA, PosB, rad , out axis, out distance))
					return true;
			}
			
			
			
		}
		
		
		axis = Vector3.zero;
		distance = 0;
		return false;
	}
	
	/// <summary>
	/// square of a value
	/// </summary>
	/// <returns>the square.</returns>
	/// <param name="value">value.</param>
	static float SQR( float  value)
	{
		return value*value;
	}
	
	
	/// <summary>
	/// Sphere cant collider detect with a sphere, box, or sphere-inverted mesh seapce.
	/// </summary>
	/// <returns><c>true</c> if collision <c>false</c> otherwise.</returns>
	/// <param name="colObject">Col object.</param>
	/// <param name="SpherePos">Sphere position.</param>
	/// <param name="rad">Rad.</param>
	/// <param name="axis">Axis.</param>
	/// <param name="distance">Distance.</param>
	public static bool SphereColDetect(Collider colObject, Vector3 SpherePos, float rad, out Vector3 axis, out float distance)
	{
		// check if its a box
		if (colObject.GetComponent<BoxCollider>() != null)
		{
			// get box size
			Vector3 boxSize =0.5f*Vector3.Scale(colObject.transform.lossyScale,colObject.GetComponent<BoxCollider>().size );
			// TransformVector applies rotation and scale to the centre offset but not the
			// position.
			Vector3 center = colObject.transform.TransformVector(colObject.GetComponent<BoxCollider>().center); // account for rotation)
			if(SphereToBox(SpherePos, rad, colObject.transform.position + center, boxSize, colObject.transform.rotation, out axis, out distance))
			{
				// With the centre inside the box the outward axis is zero, so fall back to the
				// nearest inflated face.
				if(distance <= 0)
				{
					SphereToBoxMinDir(SpherePos, rad, colObject.transform.position+center, boxSize, colObject.transform.rotation, out axis, out distance);
				}
				  if(axis.z> .1f)
				{
					Debug.Log("bugger, non zero z:"+axis);
				} 
				
				return true;
			}
			
		}
		
		// sphere
		else if(colObject.GetComponent<SphereCollider>() != null)
		{
			float Radius;

            // get global scale
            Radius = Mathf.Max(Mathf.Max(colObject.transform.lossyScale.x, colObject.transform.lossyScale.y), colObject.transform.lossyScale.z) * colObject.GetComponent<SphereCollider>().radius;
			
			// check collision
			Vector3 diff = SpherePos-colObject.transform.position;
			float dist = diff.magnitude;
			
			// Overlap depth is the radius sum minus the centre distance, e.g. radii 1 and 2 at
			// distance 2.5 gives 0.5.
			if(dist < rad+Radius)
			{
				distance = rad+Radius-dist;
				axis = diff.normalized;
				return true;
			}
			
			
		}
		
		// sphere inverted radious mesh collider
		else if( colObject.GetComponent<MeshCollider>() != null)
		{
			if(colObject.GetComponent<InverseSphereCollision>())
			{
				float Radius;
				
				// get global scale
				Radius = Mathf.Max(Mathf.Max(colObject.transform.localScale.x, colObject.transform.localScale.y), colObject.transform.localScale.z) * colObject.GetComponent<InverseSphereCollision>().Radius;
				
				// check collision
				Vector3 diff = SpherePos-colObject.transform.position;
				float dist = diff.magnitude;
				
				// The inner sphere must stay inside the shell; it collides once its far edge
				// passes Radius, pushing back toward the centre.
				if(dist > Radius-rad)
				{
					distance = dist - (Radius-rad);
					axis = -diff.normalized;
					return true;
				}
				
				
			}
		}
		
		axis = Vector3.zero;
		distance = 0;
		return false;
		
		
	}
	
	/// <summary>
	/// Collision detect a sphere (point)
	/// </summary>
	/// <returns><c>true</c> if there is a collision <c>false</c> otherwise.</returns>
	/// <param name="SpherePos">Sphere position.</param>
	/// <param name="rad">Rad.</param>
	/// <param name="axis">Axis.</param>
	/// <param name="distance">Distance.</param>
	public static bool SphereColDetect(Vector3 SpherePos, float rad, out Vector3 axis, out float distance)
	{
		int layerMask = ~( 1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("GrabOnly")| 1 << LayerMask.NameToLayer("Pickup")) ;
		
		// get possible colliders
		Collider[] colliders = Physics.OverlapSphere(SpherePos, rad, layerMask);
		
		foreach(Collider colObject in colliders)
		{
			// The first collider that reports a hit is returned; the rest are not checked.
			if(SphereColDetect(colObject, SpherePos, rad, out axis, out distance))
				return true;
		}
		axis = Vector3.zero;
		distance = 0;
		return false;
	}
	
	
	
	/// <summary>
	/// sphere to box collision detect
	/// </summary>
	/// <param name="SpherePos">sphere position</param>
	/// <param name="rad">sphere radius</param>
	/// <param name="boxPos">box center</param>
	/// <param name="boxSize">box half extents</param>
	/// <param name="boxOrientation">box rotation</param>
	/// <param name="Axis">closest axis on box</param>
	/// <param name="distance">positive distance MTV</param>
	/// <returns>object colliding?</returns>
	static bool SphereToBox(Vector3 SpherePos, float rad, Vector3 boxPos, Vector3 boxSize, Quaternion boxOrientation,
		out Vector3 Axis, out float distance)
	{
		distance = 0;
		
		// transform pos into colObjects frame
		Vector3 localPos = Quaternion.Inverse(boxOrientation)* (SpherePos-boxPos);
		Axis = Vector3.zero;
		float distPow = 0;
		bool box = false;
		// Accumulate the offset from the nearest box surface per axis; an axis inside its extent
		// adds nothing, so a centre inside the box leaves Axis at zero.
		if(localPos.x < -boxSize.x)
		{
			box = true;
			Axis.x += (localPos.x - (-boxSize.x));
			distPow+=SQR(localPos.x - (-boxSize.x));
		}
		if(localPos.x > boxSize.x)
		{
			box = true;
			Axis.x += (localPos.x - (boxSize.x));
			distPow+= SQR(localPos.x - boxSize.x);
		}
		if(localPos.y < -boxSize.y)
		{
			box = true;
			Axis.y += (localPos.y - (-boxSize.y));
			
			distPow+= SQR(localPos.y - (-boxSize.y));
		}
		if(localPos.y > boxSize.y)
		{
			box = true;
			
			Axis.y += (localPos.y - (boxSize.y));
			distPow+= SQR(localPos.y-boxSize.y);
		}
		if(localPos.z < -boxSize.z)
		{
			box = true;
			Axis.z += (localPos.z- (-boxSize.z));
			
			distPow+= SQR(localPos.z- (-boxSize.z));
		}
		if(localPos.z > boxSize.z)
		{
			box = true;
			Axis.z += (localPos.z -boxSize.z);
			distPow+= SQR(localPos.z-boxSize.z);
		}
		
		// Penetration depth is rad minus the distance to the closest box point.
		distance = rad - Axis.magnitude;
		
		
		if(Axis.magnitude < rad)
		{
			// box stays false only when the centre is inside, so no direction can be derived here.
			if(!box)
			{
				Axis = Vector3.zero;
				distance = 0;
			}
			else
			{
				// Scaling up first stops Normalize from returning zero on very small offsets.
				Axis *= 100000000;
				Axis.Normalize(); 
				// transform back into world space
				Axis = boxOrientation*Axis;
			}
			return true;
		}
		return false;
	}
	
	
	// hackey solution for axis rounding error
	static bool SphereToBoxMinDir(Vector3 SpherePos, float rad, Vector3 boxPos, Vector3 boxSize, Quaternion boxOrientation,
		out Vector3 axis, out float distance)
	{
		// transform pos into colObjects frame
		Vector3 localPos = Quaternion.Inverse(boxOrientation) * (SpherePos - boxPos);
		float minDistance = 999999;
		Vector3 localaxis = Vector3.zero;
		// Inflating the half extents by rad makes each face distance the push needed to clear the
		// sphere.
		boxSize.x += rad;
		boxSize.y += rad;
		boxSize.z += rad;			
		// check for min distance
		{
			// Pick the face nearest the centre; ties keep the earlier face in x, y, z order.
			if(Mathf.Abs(localPos.x - (-boxSize.x)) <Mathf.Abs( minDistance))
			{
				minDistance = Mathf.Abs(localPos.x - (-boxSize.x));
				localaxis = new Vector3(-1, 0, 0);
			}
			if(Mathf.Abs(localPos.x - (boxSize.x)) < Mathf.Abs(minDistance))
			{
				minDistance = Mathf.Abs(localPos.x - (boxSize.x));
				localaxis = new Vector3(1, 0, 0);
			}
			if(Mathf.Abs(localPos.y - (-boxSize.y)) < Mathf.Abs(minDistance))
			{
				minDistance = Mathf.Abs(localPos.y - (-boxSize.y));
				localaxis = new Vector3(0, -1, 0);
			}
			if(Mathf.Abs(localPos.y  - (boxSize.y)) < Mathf.Abs(minDistance))
			{
				minDistance = Mathf.Abs(localPos.y- (boxSize.y));
				localaxis = new Vector3(0, 1, 0);
			}
			if(Mathf.Abs(localPos.z  - (-boxSize.z)) < Mathf.Abs(minDistance))
			{
				minDistance = Mathf.Abs(localPos.z  - (-boxSize.z));
				localaxis = new Vector3(0, 0, -1);
			}
			if(Mathf.Abs(localPos.z - (boxSize.z)) < Mathf.Abs(minDistance))
			{
				minDistance = Mathf.Abs(localPos.z - (boxSize.z));
				localaxis = new Vector3(0, 0, 1);
			}
			
			
			
			
			
		}
		
		// transform back into world space
		localaxis = boxOrientation*localaxis;
		axis = localaxis;
		distance = minDistance;
		return true;
		
	}
	
	
}
