// Stand-in for UnityEngine's rendering types: Renderer (MeshRenderer, SkinnedMeshRenderer, LineRenderer,
// TrailRenderer), TextMesh, Material, Shader, Texture, Texture2D, RenderTexture, Mesh, MeshFilter, BoneWeight,
// Camera, Graphics and Gizmos. Nothing is drawn: each keeps the state the scripts set so tests can read it,
// Texture2D keeps real pixels, and Camera does real perspective viewport maths from its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }
	[Flags] public enum DepthTextureMode { None = 0, DepthNormals = 2 }

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>The shader of that name, the same one each time (nothing is compiled).</summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) { s = new Shader { name = name }; found[name] = s; }
			return s;
		}

		/// <summary>The id of a property name; ids start at 1, the same name always gives the same id.</summary>
		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) { id = ids.Count + 1; ids[name] = id; }
			return id;
		}
	}

	// Material properties are kept by property id, so SetTexture(int, ...) and SetTexture(string, ...) meet.
	public class Material : Object
	{
		Dictionary<int, Color> colors = new Dictionary<int, Color>();
		Dictionary<int, float> floats = new Dictionary<int, float>();
		Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
		Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
		Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<int, Color>(source.colors);
			floats = new Dictionary<int, float>(source.floats);
			vectors = new Dictionary<int, Vector4>(source.vectors);
			matrices = new Dictionary<int, Matrix4x4>(source.matrices);
			textures = new Dictionary<int, Texture>(source.textures);
		}

		static int Id(string name) { return Shader.PropertyToID(name); }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string name, Color value) { colors[Id(name)] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(Id(name), out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetFloat(string name, float value) { floats[Id(name)] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(Id(name), out float f) ? f : 0f; }
		public void SetVector(string name, Vector4 value) { vectors[Id(name)] = value; }
		public Vector4 GetVector(string name) { return vectors.TryGetValue(Id(name), out Vector4 v) ? v : Vector4.zero; }
		public void SetMatrix(string name, Matrix4x4 value) { matrices[Id(name)] = value; }
		public Matrix4x4 GetMatrix(string name) { return matrices.TryGetValue(Id(name), out Matrix4x4 m) ? m : default(Matrix4x4); }
		public void SetTexture(string name, Texture value) { SetTexture(Id(name), value); }
		public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
		public Texture GetTexture(string name) { return GetTexture(Id(name)); }
		public Texture GetTexture(int nameID) { return textures.TryGetValue(nameID, out Texture t) ? t : null; }
	}

	public class Texture : Object
	{
		protected int _width, _height;
		public int width { get { return _width; } }
		public int height { get { return _height; } }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	// Keeps its pixels (row 0 at the bottom, as in Unity); coordinates wrap around (repeat). 8-bit formats store
	// each channel rounded to 1/255; formats without alpha read back alpha 1.
	public class Texture2D : Texture
	{
		readonly Color[] pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			_width = width; _height = height; this.format = format;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; ++i) pixels[i] = Stored(new Color(0f, 0f, 0f, 0f));
			name = "";
		}

		Color Stored(Color c)
		{
			if (format == TextureFormat.Alpha8) return new Color(1f, 1f, 1f, Byte(c.a));
			c = new Color(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
			if (format == TextureFormat.RGB24) c.a = 1f;
			return c;
		}
		static float Byte(float f) { return (float)Math.Round(Mathf.Clamp01(f) * 255f) / 255f; }

		int Wrap(int i, int size)
		{
			i %= size;
			return i < 0 ? i + size : i;
		}

		public void SetPixel(int x, int y, Color color) { pixels[Wrap(y, _height) * _width + Wrap(x, _width)] = Stored(color); }
		public Color GetPixel(int x, int y) { return pixels[Wrap(y, _height) * _width + Wrap(x, _width)]; }

		/// <summary>Bilinear sample at u, v in 0..1 across the texture, wrapping around.</summary>
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * _width - 0.5f, fy = v * _height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = GetPixel(x0, y0), b = GetPixel(x0 + 1, y0), c = GetPixel(x0, y0 + 1), d = GetPixel(x0 + 1, y0 + 1);
			return Mix(Mix(a, b, tx), Mix(c, d, tx), ty);
		}
		static Color Mix(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>Would upload the pixels to the graphics card; here the pixels are already what GetPixel reads.</summary>
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { _width = width; _height = height; name = ""; }
	}

	public struct BoneWeight { }

	// The arrays are copied in and out, as Unity's are.
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		int[] _triangles = new int[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		BoneWeight[] _boneWeights = new BoneWeight[0];

		public Mesh() { name = ""; }

		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = Copy(value); } }
		public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = Copy(value); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = Copy(value); } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = Copy(value); } }
		public BoneWeight[] boneWeights { get { return (BoneWeight[])_boneWeights.Clone(); } }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
	}

	public class MeshFilter : Component
	{
		Mesh _mesh;
		public Mesh mesh { get { if (_mesh == null) _mesh = new Mesh(); return _mesh; } set { _mesh = value; } }
	}

	public class Renderer : Component
	{
		Material _shared;
		bool instanced;

		public bool enabled = true;

		public Material sharedMaterial { get { return _shared; } set { _shared = value; instanced = false; } }

		/// <summary>This renderer's own material: on first read, a copy of sharedMaterial named "... (Instance)"
		/// that then replaces it, as in Unity. Assigning one makes it this renderer's own.</summary>
		public Material material
		{
			get
			{
				if (_shared == null) return null;
				if (!instanced)
				{
					_shared = new Material(_shared) { name = _shared.name + " (Instance)" };
					instanced = true;
				}
				return _shared;
			}
			set { _shared = value; instanced = true; }
		}

		// A copied renderer makes its own instance again when its material is first read.
		internal override void OnCloned() { instanced = false; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class LineRenderer : Renderer
	{
		List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

		public int positionCount
		{
			get { return positions.Count; }
			set
			{
				while (positions.Count < value) positions.Add(Vector3.zero);
				if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
			}
		}

		/// <summary>Out of range indices are refused (Unity logs an error), so positionCount must be set first.</summary>
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Count) { Debug.LogWarning("LineRenderer.SetPosition index out of bounds: " + index); return; }
			positions[index] = position;
		}
		public Vector3 GetPosition(int index) { return positions[index]; }

		internal override void OnCloned() { base.OnCloned(); positions = new List<Vector3>(positions); }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	// Perspective camera maths from the camera transform's position and rotation, fieldOfView (vertical, in
	// degrees) and aspect (width / height; from Screen until set).
	public class Camera : Behaviour
	{
		float? _aspect;

		public float fieldOfView = 60f;
		public DepthTextureMode depthTextureMode;

		// Unity's old name for fieldOfView.
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		public float aspect
		{
			get { return _aspect ?? (Screen.height > 0 ? (float)Screen.width / Screen.height : 1f); }
			set { _aspect = value; }
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera"; failing that, the first
		/// enabled camera; null when there is none.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0); } }

		/// <summary>x, y in 0..1 across the view (0.5, 0.5 in the middle); z the distance in front of the
		/// camera. Points behind the camera (z &lt; 0) come out mirrored, as through a projection matrix.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = TanHalfFov * p.z, w = h * aspect;
			return new Vector3(0.5f + 0.5f * p.x / w, 0.5f + 0.5f * p.y / h, p.z);
		}

		/// <summary>The world point at viewport x, y (0..1) and z units in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = TanHalfFov * position.z, w = h * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public static class Graphics
	{
		/// <summary>The material of the last Blit (nothing is drawn).</summary>
		public static Material LastBlitMaterial;

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			LastBlitMaterial = mat;
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
