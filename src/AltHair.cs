using UnityEngine;

//Hair is created by manipulationg a set of quads arranged as a sphere around the head
//this allows us to draw a straight mesh and only lerp them around the final render
//with A hair node set to the head orientation we can simulaye "lag" which creates the "sproing" effect on hair
public class AltHair : MonoBehaviour {
    /// <summary>
    /// Each hair uses 5 vertices and 6 indices.
    /// </summary>
    public int MaxHair = 4000;
    public float scale = 49.85f;
    public float hairSize = 5.0f;

    private int maxVerts, maxIndex;
    public Transform hairNode, dontDrawNode;
    public Material hairMat;

    //chunks for lag
    private Vector3 lagPos = Vector3.zero;
    private Vector3 lagVel = Vector3.zero;
    private Quaternion lagOri = Quaternion.identity;
    private Quaternion lagAngVel = Quaternion.identity;
    
	// Use this for initialization
	void Start ()
    {
        //work out the verts and indices for later math
        maxVerts = MaxHair * 5;
        maxIndex = MaxHair * 6;

        //start the hair build process
        bool bDoHair = false;
        // The mesh is not built at runtime, so the existing MeshFilter mesh is what gets drawn.
        if (bDoHair)
        {
            BuildSphereHair();
        }

        //fetch the material for per-frame updates
        hairMat = GetComponent<MeshRenderer>().material;

        // Starting the lag at the head stops a first-frame jump from the origin.
        lagPos = hairNode.position;
	}

    //no need to rebuild as we manipulate by shader
    //the actual vert phasing along with the lag is handled by the shader
    //which then works odd magic with the lerpable UV's
    void BuildSphereHair()
    {
        //hold the built mesh
        MeshFilter mf = GetComponent<MeshFilter>();
        mf.mesh = new Mesh();

        //temp containers
        Vector3[] newVerts = new Vector3[maxVerts];
        Vector3[] newNorms = new Vector3[maxVerts];
        int[] newIndex = new int[maxIndex];
        Color[] newCols = new Color[maxVerts];
        Vector2[] newUV = new Vector2[maxVerts];

        // Each quad is laid out as 5 vertices: 0-1 at the root, 2-3 at the tip, and 4 repeating 2.
        for (int i = 0; i < maxVerts - 4; i += 5)
        {
            float radius = (1.0f + Random.value * 0.5f) * 0.5f*hairSize;
            Vector3 center = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f);
            center.Normalize();
            center *= scale;

            // Resamples until the hair sits at least scale from dontDrawNode; the loop never ends
            // if every point on the sphere is too close.
            while((center+hairNode.position-dontDrawNode.position).magnitude < scale)
            {
                center = new Vector3(Random.value - 0.5f, Random.value - 0.5f, Random.value - 0.5f);
                center.Normalize();
                center *= scale;
            }

            Vector3 forward = center.normalized * radius;
            Vector3 right = new Vector3(Random.value-0.5f,0.0f,Random.value-0.5f);
            right.Normalize();
            // The cross product makes the quad's width perpendicular to the hair's outward
            // direction.
            right = Vector3.Cross(forward, right);
            right.Normalize();
            right *= 0.5f*hairSize;

            newVerts[i + 0] = center - right;
            newVerts[i + 1] = center + right;
            newVerts[i + 2] = (center - right) + forward;
            newVerts[i + 3] = (center + right) + forward;
            newVerts[i + 4] = (center - right) + forward;

            newUV[i + 0] = new Vector2(0.0f, 0.0f);
            newUV[i + 1] = new Vector2(1.0f, 0.0f);
            newUV[i + 2] = new Vector2(0.0f, 1.0f);
            newUV[i + 3] = new Vector2(1.0f, 1.0f);
            newUV[i + 4] = new Vector2(0.0f, 1.0f);

            newNorms[i + 0] = right;
            newNorms[i + 1] = right;
            newNorms[i + 2] = right;
            newNorms[i + 3] = right;
            newNorms[i + 4] = right;

            // Vertex colour red is 0 at the root and 1 at the tip, so the shader can tell root
            // from tip.
            newCols[i + 0] = new Color(0.0f, 1.0f, 1.0f, 1.0f);
            newCols[i + 1] = new Color(0.0f, 1.0f, 1.0f, 1.0f);
            newCols[i + 2] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            newCols[i + 3] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            newCols[i + 4] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        int currInd = 0;
        for (int i = 0; i < maxIndex - 5; i += 6)
        {    
            newIndex[i + 0] = currInd;
            newIndex[i + 1] = currInd + 1;
            newIndex[i + 2] = currInd + 2;

            // The second triangle uses vertex 4 instead of vertex 2, which is why each quad has 5
            // vertices.
            newIndex[i + 3] = currInd + 1;
            newIndex[i + 4] = currInd + 3;
            newIndex[i + 5] = currInd + 4;
            currInd += 5;
        }

        mf.mesh.vertices = newVerts;
        mf.mesh.triangles = newIndex;
        mf.mesh.uv = newUV;
        mf.mesh.colors = newCols;
        mf.mesh.normals = newNorms;
    }

    //where we setup the shader math @ 60fps
    void LateUpdate()
    {
        //track the head so the Z location is correct
        transform.position = hairNode.position;
        transform.rotation = hairNode.rotation;
        //lag setup
        Matrix4x4 magicMatrix;

        //first lag the offset
        //linear movement
        Vector3 offset = hairNode.position - lagPos;
        // Spring pulls the lag point 0.5% of the gap each frame; 0.95 damping keeps it from
        // oscillating forever.
        Vector3 addSpeed = offset * 0.005f;
        //larger the vel the more damping we need
        //this setting is a little larger as we are very washed out by lower intensities here with our Z location
        lagVel *= 0.95f;
        lagVel += addSpeed;
        lagPos += lagVel;
        //clamp the distance
        offset = hairNode.position - lagPos;
        // The lag point is capped just under 0.25 units behind the head.
        if (offset.magnitude > 0.25f)
        {
            offset.Normalize();
            lagPos = hairNode.position - offset * 0.249f;
        }

        //same for rotation
        Quaternion newRot = Quaternion.Inverse(lagOri) * hairNode.rotation;
        // Steps 1% of the rotation gap toward the head each frame, the angular version of the
        // spring above.
        newRot = Quaternion.Slerp(Quaternion.identity, newRot, 0.01f);

        lagAngVel = lagAngVel * newRot;//velocity in degrees, so we rotate the speed in the direction of the head orientation
        lagAngVel = Quaternion.Slerp(Quaternion.identity, lagAngVel, 0.95f);//larger the spin, the moe we need to reduce feedback

        //slerp between current rotation and new offset
        lagOri = lagOri * lagAngVel;

        //quaternion normalize is broken, do it in vector4, then (un)cast back
        Vector4 quatNormVec4 = new Vector4(lagOri.x, lagOri.y, lagOri.z, lagOri.w);
        // Renormalising stops drift from repeated multiplication.
        quatNormVec4.Normalize();
        lagOri.Set(quatNormVec4.x, quatNormVec4.y, quatNormVec4.z, quatNormVec4.w);

        //build final
        magicMatrix = Matrix4x4.TRS(lagPos, lagOri, transform.lossyScale);

        //add it to the global shader a horrific 60fps
        hairMat.SetMatrix("ExtraMat", magicMatrix);
    }
}
