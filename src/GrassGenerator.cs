/*
 * Builds a static grass mesh once at start-up, where each blade is a randomly placed and randomly
 * turned quad and all blades go into one new Mesh on this object's MeshFilter. Start sizes the
 * shared maxVerts and maxIndex counts from MaxGrass and then calls one builder chosen by type. The
 * builders read those counts, so they depend on Start running first. The sphere builders scatter
 * blades over a sphere of radius scale using five vertices per blade, and the plane builder
 * scatters them over a flat area sized by the transform's scale using six.
 */
using UnityEngine;

public class GrassGenerator : MonoBehaviour {
	/// <summary>
	/// spherePlus selects BuildSpherePlusGrass, whose code matches BuildSphereGrass line for line,
	/// so it gives the same kind of mesh as sphere.
	/// </summary>
	public enum GrassType {
		sphere,
		plane,
		invSphere,
		spherePlus
	};
	
	/// <summary>
	/// Vertex buffer size, five per blade, set in Start. The plane builder fits six-vertex blades
	/// into it, so it holds fewer blades.
	/// </summary>
	int maxVerts;
	/// <summary>
	/// Index buffer size, six per blade (two triangles), set in Start.
	/// </summary>
	int maxIndex;
	
	public GrassType type = GrassType.sphere;
	
	/// <summary>
	/// Default 4000 gives 20000 vertices. Unity meshes default to 16-bit indices, which address at
	/// most 65535 vertices, so this holds for MaxGrass up to 13107.
	/// </summary>
	public int MaxGrass = 4000;
	/// <summary>
	/// Radius of the sphere that the sphere builders place blade bases on; the plane builder does
	/// not read it.
	/// </summary>
	public float scale = 49.85f;
	/// <summary>
	/// In the sphere builders the blade is grassSize wide and 0.5 to 0.75 times grassSize tall.
	/// </summary>
	public float grassSize = 5.0f;

	void Start () {
		// For example, MaxGrass 4000 gives 20000 vertices and 24000 indices.
		maxVerts = MaxGrass*5;
		maxIndex = MaxGrass*6;
		if (type == GrassType.sphere)
			BuildSphereGrass();
		else if (type == GrassType.invSphere)
			BuildSphereGrassInv();
		else if (type == GrassType.spherePlus)
			BuildSpherePlusGrass();
		else
			BuildPlaneGrass();
	}
	
	void BuildSphereGrass()
	{
		MeshFilter mesh = (MeshFilter)GetComponent("MeshFilter");
		// Replaces whatever mesh the MeshFilter held with an empty one; the arrays below are
		// assigned to it at the end.
		mesh.mesh = new Mesh();
		Vector3[] verts = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] colors = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];


		// Runs once per blade: with maxVerts 20000, i goes 0, 5, ..., 19995, so 4000 blades fill
		// every vertex slot.
		for (int i = 0; i < maxVerts-4; i+=5) {
			// Blade height is (1 + [0,1)*0.5)*0.5*grassSize, for example 2.5 to 3.75 for grassSize
			// 5.
			float r = (1f + Random.value*.5f)*.5f*grassSize;
			// A random point in the unit cube, normalized and then scaled, lands on the sphere of
			// radius scale.
			Vector3 p0 = new Vector3(Random.value - .5f, Random.value - .5f,Random.value - .5f) ;
			p0.Normalize();
			p0 *= scale;
			// p1 runs radially outward from the centre, so each blade stands along the sphere's
			// normal.
			Vector3 p1 = p0.normalized*r;
			Vector3 tempAxis = new Vector3(Random.value - .5f, 0f, Random.value - .5f);
			tempAxis.Normalize();
			// Crossing the outward direction with a random horizontal vector gives a width
			// direction perpendicular to the blade's height. It is then scaled to half of
			// grassSize, so the blade is grassSize wide.
			tempAxis = Vector3.Cross(p1,tempAxis);
			tempAxis.Normalize();
			tempAxis *= .5f*grassSize;
			// Vertices 0 and 1 are the base corners and 2 and 3 the top corners; vertex 4 repeats
			// vertex 2's position so the second triangle has its own copy.
			verts[i] = p0 - tempAxis;
			verts[i+1] = p0 +tempAxis;
			verts[i+2] = p0 - tempAxis + p1;
			verts[i+3] = p0 + tempAxis + p1;
			verts[i+4] = p0 - tempAxis + p1;
			uvs[i] = new Vector2(0f,0f);
			uvs[i+1] = new Vector2(1f,0f);
			uvs[i+2] = new Vector2(0f,1f);
			uvs[i+3] = new Vector2(1f,1f);
			uvs[i+4] = new Vector2(0f,1f);
			// Every vertex stores tempAxis, the blade's width direction, with length 0.5*grassSize
			// rather than unit length.
			normals[i] = tempAxis;
			normals[i+1] = tempAxis;
			normals[i+2] = tempAxis;
			normals[i+3] = tempAxis;
			normals[i+4] = tempAxis;
			// Base vertices get red 0 and top vertices red 1, so the red channel tells base from
			// tip; green, blue and alpha are 1 everywhere.
			colors[i] = new Color(0,1,1,1);
			colors[i+1] = new Color(0,1,1,1);
			colors[i+2] = new Color(1,1,1,1);
			colors[i+3] = new Color(1,1,1,1);
			colors[i+4] = new Color(1,1,1,1);
		}
		int j = 0;
		// Two triangles per blade, (j, j+1, j+2) and (j+1, j+3, j+4), with j stepping by five to
		// match the vertex layout; for example, blade 1 uses 5,6,7 and 6,8,9.
		for (int i = 0; i < maxIndex-5; i+=6) {
			indices[i] = j;
			indices[i+1] = j+1;
			indices[i+2] = j+2;
			indices[i+3] = j+1;
			indices[i+4] = j+3;
			indices[i+5] = j+4;
			j+=5;
		}
		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count.
		mesh.mesh.vertices = verts;
		mesh.mesh.triangles = indices;
		mesh.mesh.uv = uvs;
		mesh.mesh.colors = colors;
		mesh.mesh.normals = normals;
	}
	
	void BuildSpherePlusGrass()
	{
		MeshFilter mesh = (MeshFilter)GetComponent("MeshFilter");
		mesh.mesh = new Mesh();
		Vector3[] verts = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] colors = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];
		
		
		for (int i = 0; i < maxVerts-4; i+=5) {
			float r = (1f + Random.value*.5f)*.5f*grassSize;
			Vector3 p0 = new Vector3(Random.value - .5f, Random.value - .5f,Random.value - .5f) ;
			p0.Normalize();
			p0 *= scale;
			Vector3 p1 = p0.normalized*r;
			Vector3 tempAxis = new Vector3(Random.value - .5f, 0f, Random.value - .5f);
			tempAxis.Normalize();
			tempAxis = Vector3.Cross(p1,tempAxis);
			tempAxis.Normalize();
			tempAxis *= .5f*grassSize;
			verts[i] = p0 - tempAxis;
			verts[i+1] = p0 +tempAxis;
			verts[i+2] = p0 - tempAxis + p1;
			verts[i+3] = p0 + tempAxis + p1;
			verts[i+4] = p0 - tempAxis + p1;
			uvs[i] = new Vector2(0f,0f);
			uvs[i+1] = new Vector2(1f,0f);
			uvs[i+2] = new Vector2(0f,1f);
			uvs[i+3] = new Vector2(1f,1f);
			uvs[i+4] = new Vector2(0f,1f);
			normals[i] = tempAxis;
			normals[i+1] = tempAxis;
			normals[i+2] = tempAxis;
			normals[i+3] = tempAxis;
			normals[i+4] = tempAxis;
			colors[i] = new Color(0,1,1,1);
			colors[i+1] = new Color(0,1,1,1);
			colors[i+2] = new Color(1,1,1,1);
			colors[i+3] = new Color(1,1,1,1);
			colors[i+4] = new Color(1,1,1,1);
		}
		int j = 0;
		for (int i = 0; i < maxIndex-5; i+=6) {
			indices[i] = j;
			indices[i+1] = j+1;
			indices[i+2] = j+2;
			indices[i+3] = j+1;
			indices[i+4] = j+3;
			indices[i+5] = j+4;
			j+=5;
		}
		mesh.mesh.vertices = verts;
		mesh.mesh.triangles = indices;
		mesh.mesh.uv = uvs;
		mesh.mesh.colors = colors;
		mesh.mesh.normals = normals;
	}


	/// <summary>
	/// Uses the same layout as BuildSphereGrass, but blades point toward the sphere's centre.
	/// </summary>
	void BuildSphereGrassInv()
	{
		MeshFilter mesh = (MeshFilter)GetComponent("MeshFilter");
		mesh.mesh = new Mesh();
		Vector3[] verts = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] colors = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];


		for (int i = 0; i < maxVerts-4; i+=5) {
			float r = (1f + Random.value*.5f)*.5f*grassSize;
			Vector3 p0 = new Vector3(Random.value - .5f, Random.value - .5f,Random.value - .5f) ;
			p0.Normalize();
			p0 *= scale;
			// Negated, so height runs inward: a base at radius 49.85 with r of 3 has its tip at
			// radius 46.85.
			Vector3 p1 = -p0.normalized*r;
			Vector3 tempAxis = new Vector3(Random.value - .5f, 0f, Random.value - .5f);
			tempAxis.Normalize();
			tempAxis = Vector3.Cross(p1,tempAxis);
			tempAxis.Normalize();
			tempAxis *= .5f*grassSize;
			verts[i] = p0 - tempAxis;
			verts[i+1] = p0 +tempAxis;
			verts[i+2] = p0 - tempAxis + p1;
			verts[i+3] = p0 + tempAxis + p1;
			verts[i+4] = p0 - tempAxis + p1;
			uvs[i] = new Vector2(0f,0f);
			uvs[i+1] = new Vector2(1f,0f);
			uvs[i+2] = new Vector2(0f,1f);
			uvs[i+3] = new Vector2(1f,1f);
			uvs[i+4] = new Vector2(0f,1f);
			normals[i] = tempAxis;
			normals[i+1] = tempAxis;
			normals[i+2] = tempAxis;
			normals[i+3] = tempAxis;
			normals[i+4] = tempAxis;
			colors[i] = new Color(0,1,1,1);
			colors[i+1] = new Color(0,1,1,1);
			colors[i+2] = new Color(1,1,1,1);
			colors[i+3] = new Color(1,1,1,1);
			colors[i+4] = new Color(1,1,1,1);
		}
		int j = 0;
		for (int i = 0; i < maxIndex-5; i+=6) {
			indices[i] = j;
			indices[i+1] = j+1;
			indices[i+2] = j+2;
			indices[i+3] = j+1;
			indices[i+4] = j+3;
			indices[i+5] = j+4;
			j+=5;
		}
		mesh.mesh.vertices = verts;
		mesh.mesh.triangles = indices;
		mesh.mesh.uv = uvs;
		mesh.mesh.colors = colors;
		mesh.mesh.normals = normals;
	}
	
	/// <summary>
	/// Scatters upright blades over the XZ plane, with six vertices per blade and no shared
	/// corners.
	/// </summary>
	void BuildPlaneGrass()
	{
		MeshFilter mesh = (MeshFilter)GetComponent("MeshFilter");
		mesh.mesh = new Mesh();
		Vector3[] verts = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] colors = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];
		
		
		// With maxVerts 20000, i stops at 19992, giving 3333 blades and 19998 filled vertices; the
		// last two vertex slots stay at the origin.
		for (int i = 0; i < maxVerts-6; i+=6) {
			float r = 10;
			// Fixed blade height of 5 units, straight up; grassSize is not used here.
			Vector3 p1 = new Vector3(0,1,0) * 5;
			// Bases lie within ±0.5*localScale*10 on x and z at y 0, so localScale.x 20 gives x
			// between -100 and 100.
			Vector3 p0 = new Vector3		((Random.value - .5f) * transform.localScale.x * r, 0, (Random.value - .5f) * transform.localScale.z * r);
			
			Vector3 tempAxis = new Vector3(Random.value - .5f, 0f, Random.value - .5f);
			tempAxis.Normalize();
			// Half-width of 2.5, so every plane blade is 5 units wide.
			tempAxis *= 2.5f;
			// Triangles are listed directly: (base left, base right, top left) and (base right,
			// top right, top left).
			verts[i] = p0 - tempAxis;
			verts[i+1] = p0 +tempAxis;
			verts[i+2] = p0 - tempAxis + p1;
			verts[i+3] = p0 + tempAxis;
			verts[i+4] = p0 + tempAxis + p1;
			verts[i+5] = p0 - tempAxis + p1;
			
			uvs[i] = new Vector2(0f,0f);
			uvs[i+1] = new Vector2(1f,0f);
			uvs[i+2] = new Vector2(0f,1f);
			uvs[i+3] = new Vector2(1f,0f);
			uvs[i+4] = new Vector2(1f,1f);
			uvs[i+5] = new Vector2(0f,1f);
			
			normals[i] = tempAxis;
			normals[i+1] = tempAxis;
			normals[i+2] = tempAxis;
			normals[i+3] = tempAxis;
			normals[i+4] = tempAxis;
			normals[i+5] = tempAxis;
			
			colors[i] = new Color(0,1,1,1);
			colors[i+1] = new Color(0,1,1,1);
			colors[i+2] = new Color(1,1,1,1);
			colors[i+3] = new Color(0,1,1,1);
			colors[i+4] = new Color(1,1,1,1);
			colors[i+5] = new Color(1,1,1,1);
		}
		// Identity indices work because no vertex is shared. Entries from maxVerts on stay 0, and
		// triangles made only of those entries all point at vertex 0 and have no area.
		for (int i = 0; i < maxVerts; i++) {
			indices[i] = i;
		}
		mesh.mesh.vertices = verts;
		mesh.mesh.triangles = indices;
		mesh.mesh.uv = uvs;
		mesh.mesh.colors = colors;
		mesh.mesh.normals = normals;
		// The transform's scale is already baked into the positions, so it is reset to one to keep
		// it from stretching the mesh a second time.
		transform.localScale = Vector3.one;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
