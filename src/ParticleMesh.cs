/*
 * Scatters about _numStars points over the surface of SourceMesh, giving each triangle a share in
 * proportion to its area. Each point becomes a triangle whose three vertices share the point's
 * position, taking the source triangle's first-corner normal, a random colour and fixed per-corner
 * uvs. Start builds it once, and Generate rebuilds it from a fresh Mesh, for instance after
 * SourceMesh or _numStars changes. The first loop only totals the areas so the second can turn
 * each triangle's area into a point count.
 */
using UnityEngine;
 
 
public class ParticleMesh : MonoBehaviour {
	Mesh myMesh;

    public Mesh SourceMesh;

    public bool Save = false;
    public int _numStars = 10000;

    public float galaxySize = 10.0f;
	
	void Start () {
		myMesh = new Mesh();
			GenerateFloor();
		Application.targetFrameRate =60;
	}

    public void Generate()
    {
        myMesh = new Mesh();
        GenerateFloor();

    }
 
	void GenerateFloor(){

		// The arrays are sized for exactly _numStars points. The carry below keeps the placed
		// total near that, and any unfilled entries stay zeroed.
		int numVertices = _numStars*3;
		Debug.Log("id="+numVertices);
		Vector3[] vertices = new Vector3[numVertices];
		Vector3[] normals = new Vector3[numVertices];
		int[] tris = new int[numVertices];
		Color[] colors = new Color[numVertices];
		Vector2[] uvs = new Vector2[numVertices];
        BoneWeight[] boneWeights = new BoneWeight[numVertices];

        float totalArea = 0;

        for (int i = 0; i < SourceMesh.triangles.Length; i += 3)
        {
            int i1 = SourceMesh.triangles[i];
            Vector3 pos1 = SourceMesh.vertices[i1];
            int i2 = SourceMesh.triangles[i + 1];
            Vector3 pos2 = SourceMesh.vertices[i2];
            int i3 = SourceMesh.triangles[i + 2];
            Vector3 pos3 = SourceMesh.vertices[i3];

            float a =(pos1 - pos2).magnitude;
            float b = (pos2 - pos3).magnitude;
            float c = (pos3 - pos1).magnitude;

            //Heron's formula
            float s = (a + b + c) / 2;
            // Heron's formula example: sides 3, 4, 5 give s = 6 and area = √(6·3·2·1) = 6.
            float area = Mathf.Pow(s * (s - a) * (s - b) * (s - c), 0.5f);
            totalArea += area;
        }
        // E.g. 10000 points over a total area of 50 gives 200 per unit area.
        float amountPerUnitArea = _numStars / totalArea;

        int id = 0;
        float rem = 0;
        for (int i = 0; i < SourceMesh.triangles.Length; i += 3)
        {
            int i1 = SourceMesh.triangles[i];
            Vector3 pos1 = SourceMesh.vertices[i1];
            Vector3 norm1 = SourceMesh.normals[i1];
            if (SourceMesh.boneWeights != null)
            {
            }

            int i2 = SourceMesh.triangles[i + 1];
            Vector3 pos2 = SourceMesh.vertices[i2];
            int i3 = SourceMesh.triangles[i + 2];
            Vector3 pos3 = SourceMesh.vertices[i3];

            float a = (pos1 - pos2).magnitude;
            float b = (pos2 - pos3).magnitude;
            float c = (pos3 - pos1).magnitude;

            //Heron's formula
            float s = (a + b + c) / 2;
            float area = Mathf.Pow(s * (s - a) * (s - b) * (s - c), 0.5f);

            // Fractions are carried forward instead of dropped. At 1.2 points per triangle, each
            // triangle gets 1 and rem grows 0.2 at a time, so every fifth triangle gets an extra
            // point once rem reaches 1.
            int numPoints = Mathf.FloorToInt(amountPerUnitArea*area);
            rem += (amountPerUnitArea * area) - numPoints;
            numPoints+=Mathf.FloorToInt(rem);
            rem -=Mathf.FloorToInt(rem);

            Vector3 center = (pos1 + pos2 + pos3) / 3;
            
            // This builds an in-plane frame: dir1 runs along edge 1→3, and dir2 is perpendicular
            // to it within the triangle's plane.
            Vector3 normal = Vector3.Cross(pos3 - pos1, pos3 - pos2);
            normal.Normalize();
            Vector3 dir1 = (pos3 - pos1);
            dir1.Normalize();
 
            Vector3 dir2 = Vector3.Cross(normal, dir1);
            dir2.Normalize();

            // left1 is the length of edge 1→3, and left2 is edge 2→3 projected on dir2, i.e. the
            // signed height of corner 2 from that edge.
            float left1 = Vector3.Dot(pos3 - pos1, dir1);
            float left2 = Vector3.Dot(pos3 - pos2, dir2);


            for (int j = 0; j < numPoints; j++)
            {
                Vector3 pos = center;
                // Candidates are drawn from a left1 by left2 rectangle centred on the centroid, so
                // some fall outside the triangle and are tested below.
                pos += dir1 * Random.Range(-left1 * 0.5f, left1 * 0.5f);
                pos += dir2 * Random.Range(-left2 * 0.5f, left2 * 0.5f);

                Vector3 n1 = Vector3.Cross(pos1 - pos2, pos1 - pos);
                Vector3 n2 = Vector3.Cross(pos1 - pos2, pos1 - pos3);

                Vector3 n3 = Vector3.Cross(pos3 - pos2, pos3 - pos);
                Vector3 n4 = Vector3.Cross(pos3 - pos2, pos3 - pos1);

                Vector3 n5 = Vector3.Cross(pos1 - pos3, pos1 - pos);
                Vector3 n6 = Vector3.Cross(pos1 - pos3, pos1 - pos2);

                Vector3 normCheck = Vector3.Cross(pos1 - pos3, dir2); 
                // A negative dot product means the point lies on the other side of edge 1-2, edge
                // 3-2 or edge 1-3 from the third corner.
                if (Vector3.Dot(n1, n2) < 0 || Vector3.Dot(n3, n4) < 0 || Vector3.Dot(n5, n6) < 0)
                {
                    // Retries the same slot, so each triangle ends with exactly numPoints points
                    // that passed the test.
                    j--;
                }
                else
                {
                    Vector3 myPos = pos;
                    vertices[id] = myPos;
                    vertices[id + 1] = myPos;
                    vertices[id + 2] = myPos;
                    tris[id] = id;
                    tris[id + 1] = id + 1;
                    tris[id + 2] = id + 2;

                    float offset = 1.73f;

                    // All three vertices take the first source corner's normal, so the whole
                    // triangle shares one normal.
                    normals[id] = norm1;
                    normals[id + 1] = norm1;
                    normals[id + 2] = norm1;
                    Color colour = new Color(Random.Range(0.1f, 1.0f), Random.Range(0.1f, 1.0f), Random.Range(0.1f, 1.0f));

                    colors[id] = colour;
                    colors[id + 1] = colour;
                    colors[id + 2] = colour;

                    // Each point gets the same corner uvs, forming a triangle centred on (0,0): x
                    // is -1, 1, 0 and y is about -0.577, -0.577, 1.153.
                    uvs[id] = new Vector2(-1.0f, -0.33333f * offset);
                    uvs[id + 1] = new Vector2(1.0f, -0.33333f * offset);
                    uvs[id + 2] = new Vector2(0, 0.666666f * offset);
                    id += 3;
                }
            }
        }

		myMesh.vertices = vertices;
		myMesh.normals = normals;
		myMesh.triangles = tris;
		myMesh.colors = colors;
		myMesh.uv = uvs;
		myMesh.name = "Particle Mesh";
		// Unlike Start in the other generators, this assigns the MeshFilter here, so Generate also
		// updates what is shown.
		GetComponent<MeshFilter>().mesh = myMesh;
	}
 
	void Update () {
 	}
}
