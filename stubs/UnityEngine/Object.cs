// Stand-in for UnityEngine's Object, Component, Behaviour and MonoBehaviour, and the script attributes:
// Unity's null rules, Destroy, DontDestroyOnLoad, Instantiate (a clone of a GameObject hierarchy) and
// FindObjectOfType(s). Draws nothing; the frames are stepped by Driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		// A destroyed object equals null, and only null; otherwise objects compare by identity.
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !IsAlive(b);
			if (ReferenceEquals(b, null)) return !IsAlive(a);
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }
		public override bool Equals(object o) { return o == null ? !IsAlive(this) : ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// This gives the short type name, as "Cube (GameObject)", where Unity's gives the full
		/// one, as "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float delay) { if (IsAlive(obj)) Driver.QueueDestroy(obj, delay); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		internal virtual void DestroyNow() { destroyed = true; }
		internal Object CloneObject() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The cast means only a GameObject can be cloned here, and any other argument throws;
			// Unity also clones a component (returning the copy's matching component) and other
			// objects such as materials.
			return GameObjectCloner.Clone((GameObject)original, position, rotation);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Driver.FindAll(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Driver.FindAll(type);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; ++i) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Behaviour b && b.awoken && go.activeInHierarchy && b.enabled) b.Call("OnDisable");
			destroyed = true;
			go.components.Remove(this);
		}

		// Hooks for the engine-side components of this stand-in.
		internal virtual void EngineFrame(float dt) { }
		internal virtual void EngineFixedStep(float dt) { }
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!awoken || go == null || !go.activeInHierarchy) return;
				Call(value ? "OnEnable" : "OnDisable");
			}
		}

		// Messages are found by name on the runtime type, private ones and base classes' included; static
		// methods are never messages.
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMessage(Type t, string message)
		{
			if (methods.TryGetValue((t, message), out MethodInfo found)) return found;
			for (Type c = t; c != null && c != typeof(Behaviour); c = c.BaseType)
			{
				foreach (MethodInfo m in c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == message) { found = m; break; }
				if (found != null) break;
			}
			methods[(t, message)] = found;
			return found;
		}
		internal bool HasMessage(string message) { return FindMessage(GetType(), message) != null; }
		internal void Call(string message, params object[] args)
		{
			if (destroyed) return;
			MethodInfo m = FindMessage(GetType(), message);
			if (m == null) return;
			try { m.Invoke(this, m.GetParameters().Length == 0 ? null : args ?? new object[] { null }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(Type t) { types = new[] { t }; }
		public RequireComponent(Type t, Type t2) { types = new[] { t, t2 }; }
		public RequireComponent(Type t, Type t2, Type t3) { types = new[] { t, t2, t3 }; }
	}

	// Instantiate: copies a GameObject hierarchy. Engine components are copied whole; scripts get a new instance
	// with their public fields copied, as Unity's serialization copies them. References to
	// objects inside the original hierarchy are pointed at the clone's parts.
	static class GameObjectCloner
	{
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(original, null, map);
			root.name = original.name + "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform)) Remap(c, map);
			root.ActivateTree();
			return root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name);
			dst.layer = src.layer; dst.tag = src.tag; dst.activeSelfRaw = src.activeSelf;
			map[src] = dst; map[src.transform] = dst.transform;
			Transform st = src.transform, dt = dst.transform;
			dt.SetLocal(st.localPosition, st.localRotation, st.localScale);
			if (parent != null) dt.AttachTo(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy;
				if (c is MonoBehaviour)
				{
					copy = (Component)Activator.CreateInstance(c.GetType());
					// Only public fields are copied, so a private field marked SerializeField
					// keeps the value the new instance's constructor gave it; Unity copies those
					// fields too.
					foreach (FieldInfo f in Fields(c.GetType()))
						if (f.IsPublic) f.SetValue(copy, f.GetValue(c));
					((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				}
				else
				{
					copy = (Component)c.CloneObject();
					if (copy is Behaviour b) { b.awoken = false; b.started = false; }
				}
				copy.destroyed = false;
				copy.go = dst;
				dst.components.Add(copy);
				map[c] = copy;
				copy.OnCloned();
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, dt, map);
			return dst;
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (Type c = t; c != null && c != typeof(Component); c = c.BaseType)
				foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized) yield return f;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				object v = f.GetValue(c);
				if (v is Object o) { if (map.TryGetValue(o, out Object clone)) f.SetValue(c, clone); }
				else if (v is Array a && c is MonoBehaviour)
				{
					Array copy = (Array)a.Clone();
					for (int i = 0; i < copy.Length; ++i)
						if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object elementClone)) copy.SetValue(elementClone, i);
					f.SetValue(c, copy);
				}
				else if (v is IList list && v.GetType().IsGenericType && c is MonoBehaviour)
				{
					IList copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object itemClone) ? itemClone : e);
					f.SetValue(c, copy);
				}
			}
		}
	}
}
