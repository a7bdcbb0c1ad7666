// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// their lifecycle, run by the player loop in World.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool dontDestroy;
		[NonSerialized] string _name = "";
		[NonSerialized] static int counter;
		[NonSerialized] internal readonly int id = ++counter;

		public virtual string name { get { return _name; } set { _name = value; } }

		/// <summary>Like Unity, a destroyed object compares equal to null.</summary>
		public static bool operator == (Object a, Object b)
		{
			bool an = ReferenceEquals (a, null) || a.destroyed, bn = ReferenceEquals (b, null) || b.destroyed;
			if (an || bn)
				return an && bn;
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }
		/// <summary>
		/// Unity prints the full type name, such as UnityEngine.GameObject, while this stub prints
		/// only the short name, such as GameObject.
		/// </summary>
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static void Destroy (Object obj) { Destroy (obj, 0); }

		/// <summary>Destroys at the end of the frame, or t seconds of scaled time later.</summary>
		public static void Destroy (Object obj, float t) { World.Destroy (obj, t); }

		public static void DontDestroyOnLoad (Object target)
		{
			// This stub marks the root of whatever hierarchy the target sits in, while Unity
			// accepts only a root object and logs a warning for a child.
			var go = target as GameObject ?? (target as Component).gameObject;
			go.transform.root.gameObject.dontDestroy = true;
		}

		public static T Instantiate<T> (T original) where T : Object { return World.Instantiate (original, null, false, null); }
		public static T Instantiate<T> (T original, Transform parent) where T : Object { return World.Instantiate (original, parent, false, null); }
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return World.Instantiate (original, null, true, Tuple.Create (position, rotation));
		}
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return World.Instantiate (original, parent, true, Tuple.Create (position, rotation));
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			// Only registered components are searched, so asking for GameObject gives null here,
			// while Unity also finds a live GameObject.
			return World.Live<T> ().FirstOrDefault (c => !(c is Component) || ((c as Component).gameObject.activeInHierarchy));
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component> ();
		[NonSerialized] internal bool asset;
		[NonSerialized] Transform _transform;
		[NonSerialized] internal bool _active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name) : this (name, new Type[0]) { }

		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			_transform = components.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			_transform.gameObject = this;
			this.components.Add (_transform);
			World.Register (this);
			foreach (var t in components)
				if (!typeof (Transform).IsAssignableFrom (t))
					AddComponent (t);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy {
			get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		internal bool inScene { get { return !destroyed && !transform.root.gameObject.asset; } }

		public void SetActive (bool value)
		{
			if (_active == value)
				return;
			_active = value;
			World.Sync (this);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		/// <summary>Adds the type's RequireComponent types first; a RectTransform replaces the Transform.</summary>
		public Component AddComponent (Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (r.type == typeof (RectTransform)) {
					if (!(_transform is RectTransform))
						_transform = _transform.ReplaceWithRect ();
				} else if (GetComponent (r.type) == null)
					AddComponent (r.type);
			}
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			World.Register (c);
			World.Sync (this);
			return c;
		}

		internal void ReplaceTransform (Transform t)
		{
			components[components.IndexOf (_transform)] = t;
			_transform = t;
		}

		public T GetComponent<T> () { return components.Where (c => !c.destroyed).OfType<T> ().FirstOrDefault (); }
		public Component GetComponent (Type type) { return components.FirstOrDefault (c => !c.destroyed && type.IsInstanceOfType (c)); }

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			return World.Subtree (this).Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.components.Where (c => !c.destroyed).OfType<T> ()).ToArray ();
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } }
		public T GetComponent<T> () { return _gameObject.GetComponent<T> (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T> (includeInactive); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		[NonSerialized] internal bool enabledState;
		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value)
					return;
				_enabled = value;
				World.Sync (gameObject);
			}
		}
	}

	/// <summary>
	/// Scripts. Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy and the
	/// trigger messages are found by name, as Unity does.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine) { return World.StartCoroutine (this, routine); }

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine ((IEnumerator)World.FindMethod (GetType (), methodName, 0).Invoke (this, null));
		}

		public void Invoke (string methodName, float time) { World.Invoke (this, methodName, time, -1); }
		public void InvokeRepeating (string methodName, float time, float repeatRate) { World.Invoke (this, methodName, time, repeatRate); }
		public void CancelInvoke () { World.CancelInvoke (this, null); }
		public void CancelInvoke (string methodName) { World.CancelInvoke (this, methodName); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal Func<bool> waiting;
		internal bool done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

	/// <summary>The host runs these static methods once, before or after the first scene loads.</summary>
	[AttributeUsage (AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeLoadType loadType;
		public RuntimeInitializeOnLoadMethodAttribute () : this (RuntimeInitializeLoadType.AfterSceneLoad) { }
		public RuntimeInitializeOnLoadMethodAttribute (RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
	}
}
