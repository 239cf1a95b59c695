/*
 * Builds a flat, 20000-star disc mesh at start. Each star is a triangle whose three vertices share
 * one position, with per-corner offsets from starSize stored in the normals. uv.x holds the
 * distance from the centre, and colour is scaled by |x|.
 */
using UnityEngine;
 
 
public class GalaxyGenerator : MonoBehaviour {
	Mesh myMesh;

	public bool Save = false;
	int _numStars = 20000;

	public float galaxySize = 10.0f;
	float starSize = 0.05f;

	
	void Start () {
		myMesh = new Mesh();
			GenerateGalaxy();
			GetComponent<MeshFilter>().mesh = myMesh;
		Application.targetFrameRate =60;
	}

	void GenerateGalaxy(){

		// 20000 stars at three vertices each gives 60000 vertices, under the 65535 limit of 16-bit
		// mesh indices.
		int numVertices = _numStars*3;
		Vector3[] vertices = new Vector3[numVertices];
		Vector3[] normals = new Vector3[numVertices];
		int[] tris = new int[numVertices];

		Color[] colors = new Color[numVertices];
		Vector2[] uvs = new Vector2[numVertices];
	
		
		
		for(int i=0; i<_numStars; i++)
		{
			int id = i*3;
			
			Vector3 pos = new Vector3(Random.Range(-1.0f,1.0f),0,Random.Range(-1.0f,1.0f));
			pos.Normalize();

			float rad =  Random.Range(0,galaxySize);

			// Disc thickness falls off with radius: range = ((size - rad) / size)², so with size
			// 10, y spans ±1 at the centre, ±0.25 at rad 5 and 0 at the edge.
			float range = (galaxySize - rad);
			range = (range*range) / (galaxySize * galaxySize);
			pos *= rad;
			pos.y= Random.Range(-range,range);

			
			float offset = 	starSize *1.73f;
			vertices[id] = pos;
			vertices[id+1] = pos;
			vertices[id+2] = pos;
			tris[id] = id;
			tris[id+1] = id+1;
			tris[id+2] = id+2;

			normals[id] =  new Vector3(-starSize,0,-offset*0.333333f) ;
			normals[id+1] = new Vector3(starSize,0,-offset*0.333333f) ;
			normals[id+2] = new Vector3(0,0,offset*0.666666f);


			// Brightness follows |x|, so stars on the z axis (x = 0) are black.
			Color colour = (new Color(0.8f,0.8f,1.0f))*Mathf.Abs(pos.x);
 		
			colors[id] = colour;
			colors[id+1] = colour;
			colors[id+2] = colour;

			Vector2 uv = new Vector2(pos.magnitude,0);
			uvs[id] =uv;
			uvs[id+1] = uv;
			uvs[id+2] = uv;
		}
		
		myMesh.vertices = vertices;
		myMesh.normals = normals;
		myMesh.triangles = tris;
		myMesh.colors = colors;
		myMesh.uv = uvs;
		myMesh.name = "Galaxy";
	}

	void Update () {
 	}
}
