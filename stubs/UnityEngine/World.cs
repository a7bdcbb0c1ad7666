// Stand-in for Unity's player loop: the live objects, activation and lifecycle messages,
// coroutines, Invoke, deferred Destroy, Instantiate and scene loading. UnityStandIn.Host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static List<Transform> Roots = new List<Transform> ();
		static List<Component> components = new List<Component> ();
		internal static int loading, suspend;
		internal static float time, deltaTime, unscaledTime, unscaledDeltaTime, timeScale = 1, fixedTime;
		internal const float fixedDeltaTime = 0.02f;
		internal static int frameCount;
		static List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>> ();
		static List<Object> pendingDestroy = new List<Object> ();
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static List<Inv> invokes = new List<Inv> ();
		internal static List<Action> scenes = new List<Action> ();
		internal static int pendingLevel = -1;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		class Inv
		{
			public MonoBehaviour owner;
			public string method;
			public float at, rate;
		}

		internal static void Register (GameObject go) { Roots.Add (go.transform); }
		internal static void Register (Component c) { components.Add (c); }

		internal static IEnumerable<T> Live<T> () { return components.Where (c => !c.destroyed && c.gameObject.inScene).OfType<T> (); }

		internal static List<GameObject> Subtree (GameObject go)
		{
			var list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++)
				list.AddRange (list[i].transform.children.Select (t => t.gameObject));
			return list;
		}

		/// <summary>Brings every behaviour under go in line with its activation: Awake once, then OnEnable or OnDisable.</summary>
		internal static void Sync (GameObject go)
		{
			if (loading > 0 || suspend > 0 || !go.inScene)
				return;
			foreach (var g in Subtree (go))
				foreach (var b in g.components.OfType<Behaviour> ().ToList ())
					SyncOne (b);
		}

		static void SyncOne (Behaviour b)
		{
			if (b.destroyed)
				return;
			bool active = b.gameObject.activeInHierarchy && b.gameObject.inScene;
			var m = b as MonoBehaviour;
			if (m != null && active && !m.awoken) {
				m.awoken = true;
				Send (m, "Awake");
			}
			bool should = active && b.enabled && !b.destroyed;
			if (should && !b.enabledState) {
				b.enabledState = true;
				if (m != null)
					Send (m, "OnEnable");
			} else if (!should && b.enabledState) {
				b.enabledState = false;
				if (m != null)
					Send (m, "OnDisable");
			}
			if (m != null && !b.gameObject.activeInHierarchy)
				StopCoroutines (m);
		}

		internal static MethodInfo FindMethod (Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo mi;
			if (methods.TryGetValue (key, out mi))
				return mi;
			for (var t = type; t != null && t != typeof (MonoBehaviour) && mi == null; t = t.BaseType)
				mi = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (x => x.Name == name && x.GetParameters ().Length == args);
			return methods[key] = mi;
		}

		/// <summary>Calls a message by name, if the script has it; an exception is logged and the loop goes on.</summary>
		internal static void Send (MonoBehaviour m, string name, object arg = null)
		{
			var mi = FindMethod (m.GetType (), name, arg == null ? 0 : 1);
			if (mi == null)
				return;
			try {
				mi.Invoke (m, arg == null ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
			}
		}

		// ---- Coroutines and Invoke ----

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push (routine);
			coroutines.Add (co);
			Advance (co);
			return co;
		}

		static void Advance (Coroutine co)
		{
			co.waiting = null;
			while (co.stack.Count > 0) {
				var top = co.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogException (e);
					break;
				}
				if (!more) {
					co.stack.Pop ();
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator) {
					co.stack.Push ((IEnumerator)cur);
					continue;
				}
				if (cur is WaitForSeconds) {
					float until = time + ((WaitForSeconds)cur).seconds;
					co.waiting = () => time >= until;
				} else if (cur is Coroutine) {
					var inner = (Coroutine)cur;
					co.waiting = () => inner.done;
				} else if (cur is WWW) {
					var www = (WWW)cur;
					co.waiting = () => www.isDone;
				} else {
					int frame = frameCount;
					co.waiting = () => frameCount > frame;
				}
				return;
			}
			co.done = true;
			coroutines.Remove (co);
		}

		internal static void StopCoroutines (MonoBehaviour owner)
		{
			foreach (var co in coroutines.Where (c => c.owner == (object)owner).ToList ()) {
				co.done = true;
				coroutines.Remove (co);
			}
		}

		static void RunCoroutines ()
		{
			foreach (var co in coroutines.ToList ()) {
				if (co.done)
					continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					coroutines.Remove (co);
				} else if (co.waiting == null || co.waiting ())
					Advance (co);
			}
		}

		internal static void Invoke (MonoBehaviour m, string method, float delay, float rate)
		{
			invokes.Add (new Inv { owner = m, method = method, at = time + delay, rate = rate });
		}

		internal static void CancelInvoke (MonoBehaviour m, string method)
		{
			invokes.RemoveAll (i => i.owner == (object)m && (method == null || i.method == method));
		}

		/// <summary>Invokes go on while their object is inactive, as in Unity, and end with it.</summary>
		static void RunInvokes ()
		{
			foreach (var inv in invokes.ToList ()) {
				if (inv.owner.destroyed) {
					invokes.Remove (inv);
					continue;
				}
				if (time < inv.at || !invokes.Contains (inv))
					continue;
				if (inv.rate < 0)
					invokes.Remove (inv);
				else
					inv.at += inv.rate;
				var mi = FindMethod (inv.owner.GetType (), inv.method, 0);
				if (mi == null) {
					Debug.LogError ("Trying to Invoke method: " + inv.owner.GetType ().Name + "." + inv.method + " couldn't be called.");
					invokes.Remove (inv);
					continue;
				}
				try {
					mi.Invoke (inv.owner, null);
				} catch (TargetInvocationException e) {
					Debug.LogException (e.InnerException);
				}
			}
		}

		// ---- Destroy and Instantiate ----

		internal static void Destroy (Object obj, float t)
		{
			if (ReferenceEquals (obj, null) || obj.destroyed)
				return;
			if (t > 0)
				delayed.Add (new KeyValuePair<Object, float> (obj, time + t));
			else
				pendingDestroy.Add (obj);
		}

		static void ProcessDestroys ()
		{
			foreach (var d in delayed.Where (d => d.Value <= time).ToList ()) {
				delayed.Remove (d);
				pendingDestroy.Add (d.Key);
			}
			while (pendingDestroy.Count > 0) {
				var list = pendingDestroy.ToList ();
				pendingDestroy.Clear ();
				foreach (var o in list)
					DestroyNow (o, false);
			}
		}

		/// <summary>OnDisable for the enabled scripts, OnDestroy for the awoken ones, then the objects are gone.</summary>
		internal static void DestroyNow (Object obj, bool silent)
		{
			if (obj.destroyed)
				return;
			var go = obj as GameObject;
			var comps = go != null ? Subtree (go).SelectMany (g => g.components).ToList () : new List<Component> { obj as Component };
			if (!silent) {
				foreach (var b in comps.OfType<Behaviour> ().Where (b => b.enabledState)) {
					b.enabledState = false;
					if (b is MonoBehaviour)
						Send ((MonoBehaviour)b, "OnDisable");
				}
				foreach (var m in comps.OfType<MonoBehaviour> ().Where (m => m.awoken))
					Send (m, "OnDestroy");
			}
			if (go != null) {
				var t = go.transform;
				(t._parent != null ? t._parent.children : Roots).Remove (t);
				foreach (var g in Subtree (go))
					g.destroyed = true;
			} else if (obj is Component)
				((Component)obj).gameObject.components.Remove ((Component)obj);
			foreach (var c in comps) {
				c.destroyed = true;
				if (c is MonoBehaviour) {
					StopCoroutines ((MonoBehaviour)c);
					CancelInvoke ((MonoBehaviour)c, null);
				}
			}
			obj.destroyed = true;
		}

		internal static T Instantiate<T> (T original, Transform parent, bool world, Tuple<Vector3, Quaternion> place) where T : Object
		{
			var src = original as GameObject ?? (original is Component ? (original as Component).gameObject : null);
			// Other objects get a shallow field-by-field copy that keeps the name, whereas Unity
			// copies their serialized data and appends (Clone) to the name.
			if (src == null)
				return (T)typeof (object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (original, null);
			var map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			suspend++;
			GameObject copy;
			try {
				copy = CloneTree (src, map);
				copy.name = src.name + "(Clone)";
				foreach (var pair in map.Where (p => p.Key is Component).ToList ())
					CopyFields ((Component)pair.Key, (Component)pair.Value, map);
				if (parent != null)
					copy.transform.SetParent (parent, false);
				if (place != null) {
					copy.transform.position = place.Item1;
					copy.transform.rotation = place.Item2;
				}
			} finally {
				suspend--;
			}
			Sync (copy);
			return original is GameObject ? (T)(object)copy : (T)map[original];
		}

		static GameObject CloneTree (GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject (src.name) { layer = src.layer, tag = src.tag };
			if (src.transform is RectTransform)
				g.transform.ReplaceWithRect ();
			g.SetActive (src.activeSelf);
			map[src] = g;
			foreach (var c in src.components.Where (c => !c.destroyed)) {
				if (c is Transform) {
					map[c] = g.transform;
					continue;
				}
				var n = (Component)Activator.CreateInstance (c.GetType (), true);
				n.gameObject = g;
				g.components.Add (n);
				Register (n);
				map[c] = n;
			}
			foreach (var child in src.transform.children.Where (t => !t.destroyed).ToList ())
				CloneTree (child.gameObject, map).transform.SetParent (g.transform, false);
			return g;
		}

		/// <summary>Copies what Unity serializes: the engine's own state, and a script's public or [SerializeField] fields.</summary>
		static void CopyFields (Component from, Component to, Dictionary<object, object> map)
		{
			var engine = typeof (Object).Assembly;
			for (var t = from.GetType (); t != typeof (Object); t = t.BaseType) {
				foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly)
						continue;
					if (t.Assembly != engine && !f.IsPublic && !f.IsDefined (typeof (SerializeField), false))
						continue;
					f.SetValue (to, Remap (f.GetValue (from), map));
				}
			}
		}

		static object Remap (object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value != null && map.TryGetValue (value, out mapped))
				return mapped;
			var array = value as Array;
			if (array != null) {
				var copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue (Remap (array.GetValue (i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null && value.GetType ().IsGenericType) {
				var copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (var item in list)
					copy.Add (Remap (item, map));
				return copy;
			}
			// Any other value, such as a dictionary or an instance of a plain class, ends up
			// shared by the original and the clone. Unity leaves a dictionary to the clone's own
			// initializer and gives a [Serializable] class field its own copy.
			return value;
		}

		// ---- Physics ----

		static Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]> ();

		/// <summary>Moves the bodies, then sends OnTriggerEnter2D/Exit2D to both sides of each trigger pair that began or ended.</summary>
		static void PhysicsStep (float dt)
		{
			// Bodies here only drift by their velocity. Unity's gravity, drag and solid collisions
			// do not happen, and only pairs with a trigger are checked for contact.
			foreach (var rb in Live<Rigidbody2D> ().Where (r => r.gameObject.activeInHierarchy).ToList ())
				rb.transform.position += (Vector3)(rb.velocity * dt);
			foreach (var rb in Live<Rigidbody> ().Where (r => r.gameObject.activeInHierarchy).ToList ())
				rb.transform.position += rb.velocity * dt;
			var cols = Live<Collider2D> ().Where (c => c.enabled && c.gameObject.activeInHierarchy).ToList ();
			var now = new Dictionary<long, Collider2D[]> ();
			foreach (var a in cols) {
				var ra = a.attachedRigidbody;
				if (ra == null)
					continue;
				foreach (var b in cols) {
					var rb = b.attachedRigidbody;
					if (ReferenceEquals (ra, rb) || (rb != null && b.id < a.id) || !(a.isTrigger || b.isTrigger))
						continue;
					if (Overlap (a.Corners (), b.Corners ()))
						now[Key (a, b)] = new[] { a, b };
				}
			}
			var enters = now.Where (p => !touching.ContainsKey (p.Key)).Select (p => p.Value).ToList ();
			// A pair that ended because one side was destroyed, disabled or deactivated gets no
			// OnTriggerExit2D here, while Unity by default (Physics2D.callbacksOnDisable) still
			// sends it.
			var exits = touching.Where (p => !now.ContainsKey (p.Key) && p.Value.All (c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy)).Select (p => p.Value).ToList ();
			touching = now;
			foreach (var pair in enters) {
				Message (pair[0], pair[1], "OnTriggerEnter2D");
				Message (pair[1], pair[0], "OnTriggerEnter2D");
			}
			foreach (var pair in exits) {
				Message (pair[0], pair[1], "OnTriggerExit2D");
				Message (pair[1], pair[0], "OnTriggerExit2D");
			}
		}

		static long Key (Object a, Object b) { return Math.Min (a.id, b.id) * (1L << 32) + Math.Max (a.id, b.id); }

		static void Message (Collider2D self, Collider2D other, string message)
		{
			var targets = self.gameObject.components.OfType<MonoBehaviour> ().ToList ();
			var body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				targets.AddRange (body.gameObject.components.OfType<MonoBehaviour> ());
			foreach (var m in targets)
				if (!m.destroyed && m.gameObject.activeInHierarchy)
					Send (m, message, other);
		}

		/// <summary>Separating-axis test of two convex quadrilaterals.</summary>
		static bool Overlap (Vector2[] a, Vector2[] b)
		{
			foreach (var shape in new[] { a, b }) {
				for (int i = 0; i < 4; i++) {
					var edge = shape[(i + 1) % 4] - shape[i];
					var axis = new Vector2 (-edge.y, edge.x);
					float amin = float.MaxValue, amax = float.MinValue, bmin = float.MaxValue, bmax = float.MinValue;
					foreach (var p in a) {
						float d = p.x * axis.x + p.y * axis.y;
						amin = Math.Min (amin, d);
						amax = Math.Max (amax, d);
					}
					foreach (var p in b) {
						float d = p.x * axis.x + p.y * axis.y;
						bmin = Math.Min (bmin, d);
						bmax = Math.Max (bmax, d);
					}
					if (amax <= bmin || bmax <= amin)
						return false;
				}
			}
			return true;
		}

		// ---- The frame ----

		static void Each (string message, bool needStarted)
		{
			foreach (var m in components.OfType<MonoBehaviour> ().ToList ())
				if (m.enabledState && !m.destroyed && (m.started || !needStarted))
					Send (m, message);
		}

		static void RunStarts ()
		{
			foreach (var m in components.OfType<MonoBehaviour> ().Where (m => m.enabledState && !m.started).ToList ()) {
				if (!m.enabledState || m.destroyed)
					continue;
				m.started = true;
				Send (m, "Start");
			}
		}

		/// <summary>One frame: fixed steps with physics, Update, coroutines, Invoke, LateUpdate, then destroys and a level load.</summary>
		internal static void Frame (float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			float frameDelta = dt * timeScale;
			deltaTime = frameDelta;
			time += frameDelta;
			RunStarts ();
			// No cap like Unity's Time.maximumDeltaTime, one third of a second by default, applies
			// here, so one long frame runs every fixed step it spans: a dt of 1 at timeScale 1
			// gives 50 FixedUpdate calls and physics steps.
			while (fixedTime + fixedDeltaTime <= time + 1e-5f) {
				fixedTime += fixedDeltaTime;
				deltaTime = fixedDeltaTime;
				Each ("FixedUpdate", true);
				PhysicsStep (fixedDeltaTime);
				deltaTime = frameDelta;
			}
			RunStarts ();
			Each ("Update", true);
			RunCoroutines ();
			RunInvokes ();
			Each ("LateUpdate", true);
			ProcessDestroys ();
			components.RemoveAll (c => c.destroyed);
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (var t in Roots.Where (t => !t.gameObject.dontDestroy && !t.gameObject.asset).ToList ())
					DestroyNow (t.gameObject, false);
				// An index with no scene throws here, after the old objects are already destroyed,
				// where Unity logs an error and loads nothing.
				Load (scenes[level]);
			}
		}

		/// <summary>Builds the scene's objects with no messages, then wakes them root by root.</summary>
		internal static void Load (Action build)
		{
			var before = new HashSet<Transform> (Roots, ReferenceEqualityComparer.Instance);
			loading++;
			try {
				build ();
			} finally {
				loading--;
			}
			foreach (var t in Roots.Where (t => !before.Contains (t)).ToList ())
				Sync (t.gameObject);
		}

		internal static void Clear ()
		{
			foreach (var t in Roots.ToList ())
				DestroyNow (t.gameObject, true);
			Roots.Clear ();
			components.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			delayed.Clear ();
			pendingDestroy.Clear ();
			touching.Clear ();
			scenes.Clear ();
			pendingLevel = -1;
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0;
			timeScale = 1;
			frameCount = 0;
		}
	}
}
