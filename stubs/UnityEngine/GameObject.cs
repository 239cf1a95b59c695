// Stand-in for UnityEngine's GameObject and Transform: components (AddComponent honouring RequireComponent,
// GetComponent(s) in the forms the scripts use), SetActive with Awake/OnEnable/OnDisable, and a Transform
// hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true, keepOnLoad, isAsset;
		readonly Transform _transform;

		public int layer;
		/// <summary>
		/// Any string is kept as the tag here; Unity throws when the tag is not defined in its tag
		/// list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform { go = this };
			components.Add(_transform);
			Driver.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get { return activeSelfRaw && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool InScene { get { return !_transform.root.gameObject.isAsset; } }
		internal bool Live { get { return !destroyed && InScene && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfRaw == value) return;
			var before = new List<GameObject>();
			foreach (GameObject g in Tree()) if (g.Live) before.Add(g);
			activeSelfRaw = value;
			foreach (GameObject g in Tree())
			{
				bool was = before.Contains(g), now = g.Live;
				if (now && !was) g.Wake();
				else if (was && !now)
					foreach (Behaviour b in g.Behaviours()) if (b.awoken && b.enabled) b.Call("OnDisable");
			}
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform c in _transform.children.ToArray())
				foreach (GameObject g in c.gameObject.Tree()) yield return g;
		}
		internal List<Behaviour> Behaviours()
		{
			var list = new List<Behaviour>();
			foreach (Component c in components) if (c is Behaviour b) list.Add(b);
			return list;
		}
		internal void Wake()
		{
			foreach (Behaviour b in Behaviours()) WakeOne(b);
		}
		static void WakeOne(Behaviour b)
		{
			if (b.destroyed || !b.gameObject.Live) return;
			if (!b.awoken) { b.awoken = true; b.Call("Awake"); }
			if (b.enabled && !b.destroyed && b.gameObject.Live) b.Call("OnEnable");
		}
		internal void ActivateTree()
		{
			foreach (GameObject g in Tree()) if (g.Live) g.Wake();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			// An object has one Transform: Unity refuses a second and returns null.
			if (type == typeof(Transform)) return null;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in r.types)
					if (GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			if (c is Behaviour b && Live) WakeOne(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (GameObject g in Tree())
				if (includeInactive || g.activeInHierarchy) list.AddRange(g.GetComponents<T>());
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform c in _transform.children.ToArray()) c.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			destroyed = true;
			_transform.destroyed = true;
			if (_transform.parent != null) _transform.parent.children.Remove(_transform);
			Driver.Unregister(this);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal void SetLocal(Vector3 p, Quaternion r, Vector3 s) { _localPosition = p; _localRotation = r; _localScale = s; }
		internal void AttachTo(Transform p) { _parent = p; if (p != null) p.children.Add(this); }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>A new parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
				if (_parent != null) _parent.children.Remove(this);
				AttachTo(value);
				position = pos; rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				_localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? local : _parent.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(_localRotation) * (inParent - _localPosition), _localScale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v)
		{
			Vector3 local = _localRotation * Vector3.Scale(_localScale, v);
			return _parent == null ? local : _parent.TransformVector(local);
		}
		static Vector3 Divide(Vector3 v, Vector3 s) { return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z); }

		public void Rotate(Vector3 eulers) { _localRotation = _localRotation * Quaternion.Euler(eulers); }
	}
}
