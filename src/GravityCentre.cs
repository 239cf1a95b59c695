using UnityEngine;

/// <summary>
/// Supplies a per-position down/up direction for objects pulled toward this body; the shape of the
/// pull is chosen by mode and pointList.
/// </summary>
public class GravityCentre : MonoBehaviour
{
    //Gravity modes
    public enum GravMode { Point, PointRepel, MultiPoint, Plane, Magnetic, Scaled, MultiPlane };

    public GravMode mode;

    /// <summary>
    /// Plane needs at least two entries, MultiPlane reads them in pairs (0-1, 2-3, ...), Magnetic
    /// treats them as a closed outline, Scaled uses only entry 0.
    /// </summary>
    public Transform[] pointList;						//Used when planet has more than one origin for gravity (Of equal strength)

    public float GavityMultiplier = 1.0f;

    // Use this for initialization
    void Start()
    {

    }


    public Vector3 GetPos()
    {
        return transform.position;
    }


    //Return normal for down for any point in space depending on gravity mode of this object
    public Vector3 GravDir(Vector3 pos)
    {
        //--- Multi point gravity source (pointList array) ---
        if (mode == GravMode.MultiPoint)
        {
            // MultiPoint returns before the repel inversion below, so it is never inverted.
            return GravDirMultiPoint(pos);
        }

        //--- Normal Gravity towards central point ---
        Vector3 dir = (pos - GetPos());

        //Invert attraction, to push away from centre.
        if (mode == GravMode.PointRepel)
        {
            // Only the plain point fall-through uses this inverted dir; every other mode returns
            // its own result.
            dir = -dir;
        }

        if (mode == GravMode.Plane)
        {
            return GravDirPlaner(pos);
        }

        if (mode == GravMode.Magnetic)
        {
            return GravDirMagnetic(pos);
        }

        if (mode == GravMode.Scaled)
        {
            return GravDirScaled(pos);
        }

        if (mode == GravMode.MultiPlane)
        {
            // MultiPlane flattens to the XY plane and renormalises because its endpoint branches
            // can carry a z component.
            Vector3 v3 = GravMultiPlaner(pos);
            v3.z = 0;
            v3.Normalize();
            return v3;
        }

        // Zero-length if pos equals the centre exactly; Unity's normalized then gives
        // Vector3.zero.
        return (dir.normalized);
    }

    public Vector3 GravRightDir(Vector3 pos)
    {
        Vector3 dir = GravDir(pos);
        // Perpendicular to the gravity direction within the XY plane, e.g. dir (0,1,0) gives right
        // (1,0,0).
        Vector3 right = Vector3.Cross(dir, Vector3.forward);
        return right;
    }

    public Vector3 GravRightDirFromUpDir(Vector3 upDir)
    {
        Vector3 right = Vector3.Cross(upDir, Vector3.forward);
        return right;
    }


    //Return normal for down for any point in space depending on gravity mode of this object
    Vector3 GravDirScaled(Vector3 pos)
    {
        // Dividing by scale squared gives the gradient direction of an ellipse, e.g. scale (2,1,1)
        // and offset (2,1,0) give (0.5,1,0) before normalising.
        Vector3 dir = (pos - pointList[0].position);

        dir = new Vector3(dir.x / (pointList[0].localScale.x * pointList[0].localScale.x),
                          dir.y / (pointList[0].localScale.y * pointList[0].localScale.y),
                          dir.z / (pointList[0].localScale.z * pointList[0].localScale.z));

        dir.Normalize();

        return (dir.normalized);
    }

    //http://forum.unity3d.com/threads/59011-distance-between-point-and-a-line-(-2d)
    float DistanceToLine(Vector3 lineA, Vector3 lineB, Vector3 point)
    {
        Vector3 v = lineA - lineB;
        v.z = 0;
        v.Normalize();
        Vector3 v2;					//use vector3's because z ignored. 
        Vector3 v3;
        float distance;
        // Projection onto the line direction; a point strictly between both endpoint projections
        // is nearer the segment interior than either end.
        float dot = Vector3.Dot(point, v);

        float dot1 = Vector3.Dot(lineA, v);
        float dot2 = Vector3.Dot(lineB, v);
        float maxDot = Mathf.Max(dot1, dot2);
        float minDot = Mathf.Min(dot1, dot2);
        if (dot > minDot && dot < maxDot)
        { //IF POINT P is BETWEEN the perpendicular of line A and the perspective of line B from the line connecting the two. //easy generic comparison from dot prod. see above.
            v2 = v;
            v2.x = -v.y;
            v2.y = v.x;
            // Perpendicular distance, the difference of projections onto the line's normal.
            distance = Mathf.Abs(Vector3.Dot(v2, point) - (Vector3.Dot(v2, lineA)));
            return distance;
        }

        v3 = point - lineA;						//IF FALL THROUGH, POINT P is NOT BETWEEN : POINT IS PROJECTED PAST EITHER TERMINATING END OF LINE, >< A, B. : post on code sloppy 
        if (v3.sqrMagnitude < (point - lineB).sqrMagnitude)
        {
            v2 = point - lineA;
            v2.z = 0;
            return v2.magnitude;
        }

        v3 = point - lineB;
        v3.z = 0;
        return v3.magnitude;

    }


    //Return normal for down for any point in space depending on planar environment
    Vector3 GravMultiPlaner(Vector3 pos)
    {
        // Any line farther than this sentinel is never chosen; with fewer than two points
        // closestLine stays -1 and the indexing below fails.
        float closest = 100000;
        int closestLine = -1;

        // Steps by two so each pair of points forms its own separate segment; an odd trailing
        // point is ignored.
        for (int i = 0; i < pointList.Length - 1; i += 2)
        {
            float distance = DistanceToLine(pointList[i].position, pointList[i + 1].position, pos);
            if (distance < closest)
            {
                closest = distance;
                closestLine = i;
            }
        }

        // closestLine is already even, so this offset equals closestLine.
        int offset = closestLine - (closestLine % 2);

        Vector3 v = pointList[0 + offset].position - pointList[1 + offset].position;
        v.Normalize();

        float dot = Vector3.Dot(pos, v);

        float dot1 = Vector3.Dot(pointList[0 + offset].position, v);
        float dot2 = Vector3.Dot(pointList[1 + offset].position, v);
        float maxDot = Mathf.Max(dot1, dot2);
        float minDot = Mathf.Min(dot1, dot2);
        if (dot > minDot && dot < maxDot)
        {                                   //IF POINT P is BETWEEN the perpendicular of line A and the perspective of line B from the line connecting the two. //easy generic comparison from dot prod. see above.
            Vector3 v2 = v;						//use vector3's because z ignored. 
            v2.x = -v.y;
            v2.y = v.x;

            // Picks whichever side of the segment pos lies on, so the normal always points away
            // from the surface.
            if (Vector3.Dot(v2, pos) > Vector3.Dot(v2, pointList[0 + offset].position))
            {
                return (v2);
            }
            else
            {
                return (-v2);
            }
        }

        Vector3 v3 = pos - pointList[0 + offset].position;						//IF FALL THROUGH, POINT P is NOT BETWEEN : POINT IS PROJECTED PAST EITHER TERMINATING END OF LINE, >< A, B. : post on code sloppy 
        // Past an end of the segment, direction points away from the nearer endpoint, rounding the
        // corner.
        if (v3.sqrMagnitude < (pos - pointList[1 + offset].position).sqrMagnitude)
        {
            v3 = pos - pointList[0 + offset].position;
            v3.Normalize();
            return (v3);
        }
        else
        {
            v3 = pos - pointList[1 + offset].position;
            v3.Normalize();
            return (v3);
        }
    }


    //Return normal for down for any point in space depending on planar environment
    Vector3 GravDirPlaner(Vector3 pos)
    {
        // Returns a direction away from the single segment pointList[0]-pointList[1].
        Vector3 v = pointList[0].position - pointList[1].position;
        v.Normalize();

        float dot = Vector3.Dot(pos, v);

        float dot1 = Vector3.Dot(pointList[0].position, v);
        float dot2 = Vector3.Dot(pointList[1].position, v);
        float maxDot = Mathf.Max(dot1, dot2);
        float minDot = Mathf.Min(dot1, dot2);
        if (dot > minDot && dot < maxDot)
        {                                   //IF POINT P is BETWEEN the perpendicular of line A and the perspective of line B from the line connecting the two. //easy generic comparison from dot prod. see above.
            Vector3 v2 = v;						//use vector3's because z ignored. 
            v2.x = -v.y;
            v2.y = v.x;

            if (Vector3.Dot(v2, pos) > Vector3.Dot(v2, pointList[0].position))
            {
                return (v2);
            }
            else
            {
                return (-v2);
            }
        }

        Vector3 v3 = pos - pointList[0].position;						//IF FALL THROUGH, POINT P is NOT BETWEEN : POINT IS PROJECTED PAST EITHER TERMINATING END OF LINE, >< A, B. : post on code sloppy 
        if (v3.sqrMagnitude < (pos - pointList[1].position).sqrMagnitude)
        {
            v3 = pos - pointList[0].position;
            v3.Normalize();
            return (v3);
        }
        else
        {
            v3 = pos - pointList[1].position;
            v3.Normalize();
            return (v3);
        }


    }

    //Return normal for down for any point in space depending on multiple planar environments
    Vector3 GravDirMagnetic(Vector3 pos)
    {
        // Edges wrap around (last point joins first), so the points form a closed polygon;
        // closestLine defaults to edge 0.
        float closest = 10000000;
        int closestLine = 0;
        for (int i = 0; i < pointList.Length; i++)
        { 
            int j = (i + 1) % pointList.Length;

            Vector3 v = pointList[i].position - pointList[j].position;
            v.Normalize();

            float dot = Vector3.Dot(pos, v);

            float dot1 = Vector3.Dot(pointList[i].position, v);
            float dot2 = Vector3.Dot(pointList[j].position, v);

            float maxDot = Mathf.Max(dot1, dot2);
            float minDot = Mathf.Min(dot1, dot2);
            if (dot > minDot && dot < maxDot)
            {     //IF POINT P is BETWEEN the perpendicular of line A and the perspective of line B from the line connecting the two. //easy generic comparison from dot prod. see above.
                Vector3 v2 = v;						//use vector3's because z ignored. 
                v2.x = -v.y;
                v2.y = v.x;

                float distance = Mathf.Abs(Vector3.Dot(v2, pointList[i].position) - (Vector3.Dot(v2, pos)));

                if (distance < closest)
                {
                    closest = distance;
                    closestLine = i;
                }
            }
            else
            {
                Vector3 v3 = pos - pointList[i].position;						//IF FALL THROUGH, POINT P is NOT BETWEEN : POINT IS PROJECTED PAST EITHER TERMINATING END OF LINE, >< A, B. : post on code sloppy 
                if (v3.sqrMagnitude < (pos - pointList[j].position).sqrMagnitude)
                {
                    v3 = pos - pointList[i].position;
                    float dist = v3.magnitude;
                    if (dist < closest)
                    {
                        closest = dist;
                        closestLine = i;
                    }
                }
                else
                {
                    v3 = pos - pointList[j].position;
                    float dist = v3.magnitude;
                    if (dist < closest)
                    {
                        closest = dist;
                        // Records the edge index i even when endpoint j was nearest, so the final
                        // pass re-tests that edge.
                        closestLine = i;
                    }
                }
            }
        }

        // Recomputes the winning edge so the returned direction matches the distance test above.
        int index = (closestLine + 1) % pointList.Length;

        Vector3 lineDir = pointList[closestLine].position - pointList[index].position;
        lineDir.Normalize();

        float d = Vector3.Dot(pos, lineDir);

        float d1 = Vector3.Dot(pointList[closestLine].position, lineDir);
        float d2 = Vector3.Dot(pointList[index].position, lineDir);
        float maxd = Mathf.Max(d1, d2);
        float mind = Mathf.Min(d1, d2);
        if (d > mind && d < maxd)
        {
            //IF POINT P is BETWEEN the perpendicular of line A and the perspective of line B from the line connecting the two. //easy generic comparison from dot prod. see above.
            Vector3 perp = lineDir;						//use vector3's because z ignored. 
            perp.x = -lineDir.y;
            perp.y = lineDir.x;

            if (Vector3.Dot(perp, pos) > Vector3.Dot(perp, pointList[closestLine].position))
            {
                return (perp);
            }
            else
            {
                return (-perp);
            }
        }

        Vector3 toPoint = pos - pointList[closestLine].position;						//IF FALL THROUGH, POINT P is NOT BETWEEN : POINT IS PROJECTED PAST EITHER TERMINATING END OF LINE, >< A, B. : post on code sloppy 
        if (toPoint.sqrMagnitude < (pos - pointList[index].position).sqrMagnitude)
        {
            toPoint = pos - pointList[closestLine].position;
            toPoint.Normalize();
            return (toPoint);
        }
        else
        {
            toPoint = pos - pointList[index].position;
            toPoint.Normalize();
            return (toPoint);
        }

 
    }

    //Return normal for down for any point in space depending on mulitple point sources
    Vector3 GravDirMultiPoint(Vector3 pos)
    {
        float closest = 100000;
        // Stays -1 on an empty pointList, which would make the index below throw.
        int closestPoint = -1;
        for (int i = 0; i < pointList.Length; i++)
        {
            // Y scale acts as the body's radius, so the nearest surface wins rather than the
            // nearest centre; e.g. a radius-5 body at 8 units beats a radius-1 body at 5.
            float scale = pointList[i].localScale.y;
            float distance = (pos - pointList[i].position).magnitude - scale;

            if (distance < closest)
            {
                closest = distance;
                closestPoint = i;
            }
        }

        Vector3 dir = (pos - pointList[closestPoint].position);

        return (dir.normalized);
    }

    public void OrientToFloor(GameObject GO)
    {
        Quaternion rotation = new Quaternion();

        Vector3 up = GravDir(GO.transform.position);
        up.Normalize();
        // Builds a forward perpendicular to up that lies in the XY plane, so LookRotation keeps
        // the object upright against gravity.
        Vector3 forward = Vector3.Cross(Vector3.Cross(up, -Vector3.forward).normalized, up);
        rotation = Quaternion.LookRotation(forward, up);
        GO.transform.rotation = rotation;

    }


    // Update is called once per frame
    void Update()
    {
    }
}
