/*
 * Builds a mesh of 10000 points lying on a sphere of radius galaxySize around the origin. Each
 * point is a triangle with its three vertices at one position, and the normals carry per-corner
 * offsets sized by starSize. Colour comes from three Perlin noise samples, giving a soft grey
 * pattern across the surface.
 */
using UnityEngine;
 
 
public class ParticleSphere : MonoBehaviour {
	Mesh myMesh;

	public bool Save = false;
	int _numStars = 10000;

	public float galaxySize = 10.0f;
	float starSize = 1.0f;

	
	void Start () {
		myMesh = new Mesh();
			GenerateFloor();

			GetComponent<MeshFilter>().mesh = myMesh;
		Application.targetFrameRate =60;
	}

	void GenerateFloor(){

		int numVertices = _numStars*3;
		Debug.Log("id="+numVertices);
		Vector3[] vertices = new Vector3[numVertices];
		Vector3[] normals = new Vector3[numVertices];
		int[] tris = new int[numVertices];
		Color[] colors = new Color[numVertices];
		Vector2[] uvs = new Vector2[numVertices];
		
		
		for(int i=0; i<_numStars; i++)
		{
			int id = i*3;
			
			Vector3 pos = new Vector3(Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f));
			pos.Normalize();

			float rad =  Random.Range(0,galaxySize);

			// Every point lands exactly galaxySize from the origin, so uv.x below is the same for
			// every point.
			pos *= galaxySize;

			
			float offset = 	starSize *1.73f;
			vertices[id] = pos;
			vertices[id+1] = pos;
			vertices[id+2] = pos;
			tris[id] = id;
			tris[id+1] = id+1;
			tris[id+2] = id+2;

			// With starSize 1, the corner offsets are (-1,0,-0.577), (1,0,-0.577) and (0,0,1.153).
			normals[id] =  new Vector3(-starSize,0,-offset*0.333333f) ;
			normals[id+1] = new Vector3(starSize,0,-offset*0.333333f) ;
			normals[id+2] = new Vector3(0,0,offset*0.666666f);


			// Each of the xz, xy and yz planes is sampled at 0.1·coordinate + 1, so radius 10 maps
			// inputs into 0 to 2. The three 0.3-weighted samples sum to about 0 to 0.9 per
			// channel.
			Color colour = (new Color(0.3f,0.3f,0.3f))*Mathf.PerlinNoise(pos.x*0.1f +1.0f,pos.z*0.1f +1.0f);
			colour += (new Color(0.3f,0.3f,0.3f))*Mathf.PerlinNoise(pos.x*0.1f +1.0f,pos.y*0.1f +1.0f);
			colour += (new Color(0.3f,0.3f,0.3f))*Mathf.PerlinNoise(pos.y*0.1f +1.0f,pos.z*0.1f +1.0f);
 		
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
		myMesh.name = "Particle Sphere";
	}
 
	void Update () {
 	}
}
