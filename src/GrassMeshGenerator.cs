/*
 * Builds a grass mesh once at start-up by scattering quads and snapping their base corners onto
 * colliders with raycasts, so blades sit on existing geometry. Start sets the shared maxVerts and
 * maxIndex counts from MaxGrass and calls one builder chosen by type. Each blade uses six vertices
 * of its own. A placement whose rays fail is retried in the same slot, and a failure limit can end
 * the loop early.
 */
using UnityEngine;

public class GrassMeshGenerator : MonoBehaviour {
	public enum GrassType {
		sphere,
		plane
	};
	
	int maxVerts;
	int maxIndex;
	
	public Mesh fromMesh;
	
	/// <summary>
	/// Buffers are sized at five vertices per blade while both builders use six, so at most
	/// (maxVerts-1)/6 blades are placed, which is 3333 for the default 4000.
	/// </summary>
	public int MaxGrass = 4000;
	/// <summary>
	/// Scatter half-extent multipliers, combined with the transform's scale; scaleY scales z as
	/// well, in both builders.
	/// </summary>
	public float scaleX = 49.85f;
	public float scaleY = 49.85f;
	public float grassSize = 5.0f;
	/// <summary>
	/// Blade height and width in BuildPlaneGrass; the sphere builder uses fixed sizes instead.
	/// </summary>
	public float grassScale = 1;
	public string filename = "_Generated_GrassTest";
	/// <summary>
	/// How far back each ray starts, in multiples of the up vector; rays reach at most 200 units,
	/// so with 100 a plane ray starting at y 100 finds ground down to y -100.
	/// </summary>
	public float collisionHeight =100;
	
	void Start () {
		maxVerts = MaxGrass*5;
		maxIndex = MaxGrass*6;
		if (type == GrassType.sphere)
			BuildSphereGrass();
		else 
			BuildPlaneGrass();
	}
	
	public GrassType type = GrassType.plane;
	
	/// <summary>
	/// Places blades on colliders around the world origin: each candidate direction is pushed
	/// outward, and rays cast back toward the origin find the surface.
	/// </summary>
	void BuildSphereGrass()
	{
		MeshCollider col = GameObject.FindObjectOfType<MeshCollider>();
		Debug.Log("world col:" + col + " from mesh:"+ fromMesh);
		MeshFilter mesh = (MeshFilter)GetComponent("MeshFilter");
		mesh.mesh = new Mesh();
		Vector3[] verts = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] colors = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];
		GravityCentre grav = GameObject.FindObjectOfType<GravityCentre>();
		Ray ray;
		RaycastHit hit;
		
		int cntr = 0;
	for (int i = 0; i < maxVerts-6; i+=6) {
			if (cntr > 1000)
				break;
			float grassOffset = 2;
			// Random point in a box of half-size 0.5*localScale*scale, used as a start for the
			// rays and not as a vertex.
			Vector3 basePos = new Vector3((Random.value - .5f) * transform.localScale.x * scaleX, 
				(Random.value - .5f) * transform.localScale.y * scaleY, 
				(Random.value - .5f) * transform.localScale.z * scaleY) ;
			
			Vector3 up = basePos.normalized*5;
			// up has length 5, so with collisionHeight 100 the first ray starts 500 units out and,
			// limited to 200 units, only hits surfaces 300 to 500 units from the origin along that
			// line.
			ray = new Ray (up*collisionHeight, -up);
			int intersections = 0;
			Vector3 baseNormal = up;
			if( Physics.Raycast(ray, out hit, 200))
			{
				intersections++;
				// The first hit's normal, at length grassOffset, is used only to orient the
				// blade's width.
				baseNormal = hit.normal.normalized * grassOffset;
			}
			
			Vector3 tempAxis = new Vector3(Random.value - .5f, Random.value - .5f, Random.value - .5f);
			// Crossing with a random vector keeps the width direction tangent to the surface; the
			// half-width is 2.5.
			tempAxis = Vector3.Cross(baseNormal,tempAxis);
			tempAxis.Normalize();
			tempAxis *= 2.5f;
			
			Vector3 newNormal = up;
			Vector3 p0 = basePos - tempAxis;
			Vector3 p1 = basePos + tempAxis;
			Ray ray0;
			Ray ray1;
			// Each base corner is cast separately and snapped to its own hit point, so the blade
			// follows the ground; the two hit normals are summed.
			ray0 = new Ray (p0 + up*collisionHeight, -up);
			if( Physics.Raycast(ray0, out hit, 200))
			{
				newNormal = hit.normal;
				p0 = hit.point;
				intersections++;
			}
			ray1 = new Ray (p1 + up*collisionHeight, -up);
			if( Physics.Raycast(ray1, out hit, 200))
			{
				newNormal = newNormal + hit.normal;
				p1 = hit.point;
				intersections++;
			}
					
			// The blade's height vector follows the sum of the two corner normals and is 2 units
			// long.
			up = newNormal.normalized * grassOffset;
			
			
			
			// A miss sets i back so that the same slot is tried again; as for plane grass, the
			// 1001st miss stops the loop and the unfilled slots stay at the origin.
			if (intersections < 3)
			{
				i -= 6;
				cntr ++;
			}
			else {
				
				
				// Two separate triangles: (p0, p1, top of p0) and (p1, top of p1, top of p0).
				verts[i] = p0;
				verts[i+1] = p1;
				verts[i+2] = p0 + up;
				verts[i+3] = p1;
				verts[i+4] = p1 + up;
				verts[i+5] = p0 + up;
				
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
				
				// Red is 0 at the base and 1 at the tip.
				colors[i] = new Color(0,1,1,1);
				colors[i+1] = new Color(0,1,1,1);
				colors[i+2] = new Color(1,1,1,1);
				colors[i+3] = new Color(0,1,1,1);
				colors[i+4] = new Color(1,1,1,1);
				colors[i+5] = new Color(1,1,1,1);
			}
		}
		// Vertex k gets index k; entries from maxVerts up to maxIndex stay 0.
		for (int i = 0; i < maxVerts; i++) {
			indices[i] = i;
		}
		mesh.mesh.vertices = verts;
		mesh.mesh.triangles = indices;
		mesh.mesh.uv = uvs;
		mesh.mesh.colors = colors;
		mesh.mesh.normals = normals;
		// Positions were computed with the transform's scale applied, so the scale is reset to
		// one.
		transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Scatters upright blades over the XZ area and drops each base corner onto the first collider
	/// below it.
	/// </summary>
	void BuildPlaneGrass()
	{
		MeshCollider col = GameObject.FindObjectOfType<MeshCollider>();
		Debug.Log("world col:" + col + " from mesh:"+ fromMesh);
		MeshFilter mesh = (MeshFilter)GetComponent("MeshFilter");
		mesh.mesh = new Mesh();
		Vector3[] verts = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] colors = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];
		
		int cntr = 0;
		for (int i = 0; i < maxVerts-6; i+=6) {
			if (cntr > 1000)
				break;
			// Height is grassScale straight up; with a half-width of grassScale*0.5, the blade is
			// as wide as it is tall.
			Vector3 up = Vector3.up*grassScale;
			Vector3 p0 = new Vector3((Random.value - .5f) * transform.localScale.x * scaleX, 0, (Random.value - .5f) * transform.localScale.z * scaleY);
			Vector3 tempAxis = new Vector3(Random.value - .5f, 0f, Random.value - .5f);
			tempAxis.Normalize();
			tempAxis *= grassScale*.5f;
			Vector3 p1 = p0 - tempAxis;
			Vector3 p2 = p0 + tempAxis;
			// Rays start collisionHeight above the corner and look straight down for at most 200
			// units.
			Ray ray0= new Ray (p1 + Vector3.up*collisionHeight, Vector3.down);
			int hits = 0;
			RaycastHit hit;
			if (Physics.Raycast(ray0, out hit, 200))
			{
				p1 = hit.point;
				hits ++;
			}
			Ray ray1= new Ray (p2 + Vector3.up*collisionHeight, Vector3.down);
			if (Physics.Raycast(ray1, out hit, 200))
			{
				p2 = hit.point;
				hits ++;
			}
			
			// A blade is rejected if either corner misses or the corners' ground heights differ by
			// more than 10 units, for example across a cliff edge.
			if (Mathf.Abs(p1.y-p2.y) > 10 || hits < 2)
			{
				i-=6; // retry 
				cntr ++;
			}else{
			
				verts[i] = p1;
				verts[i+1] = p2;
				verts[i+2] = p1 + up;
				verts[i+3] = p2;
				verts[i+4] = p2 + up;
				verts[i+5] = p1 + up;
				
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
		}
		for (int i = 0; i < maxVerts; i++) {
			indices[i] = i;
		}
		mesh.mesh.vertices = verts;
		mesh.mesh.triangles = indices;
		mesh.mesh.uv = uvs;
		mesh.mesh.colors = colors;
		mesh.mesh.normals = normals;
		// The scale is already inside the vertex positions, so keeping it would stretch the mesh
		// twice.
		transform.localScale = Vector3.one;
	}
	
	void Update () {
		
	}
}
