/*
 * Named callback registry holding delegates of zero to four arguments, each arity in its own
 * Hashtable. Handlers are stored under any key with Set or chained with Add. Run invokes every
 * handler in a chain separately, so one that throws is logged without stopping the rest. Clone
 * snapshots all five tables. IAP QueryAll relies on the snapshot to keep the caller's handlers
 * while it swaps in its own.
 */
using System;
using UnityEngine;
using System.Collections;


namespace VELMENEX
{
	public class CallbackInfo
	{
		/// <summary>
		/// callbacks holds Action; callbacks1 through callbacks4 hold delegates with that many
		/// arguments. The same key can therefore hold one handler of each arity at once.
		/// </summary>
		private Hashtable callbacks = new Hashtable ();

		private Hashtable callbacks1 = new Hashtable ();

		private Hashtable callbacks2 = new Hashtable ();

		private Hashtable callbacks3 = new Hashtable ();

		private Hashtable callbacks4 = new Hashtable ();

		public CallbackInfo ()
		{
		}

		/// <summary>
		/// Copies each table shallowly. Delegates are immutable, and Add stores a newly combined
		/// delegate, so later Set or Add calls on either instance don't change the other's chains.
		/// </summary>
		public CallbackInfo Clone ()
		{
			CallbackInfo ci = new CallbackInfo ();
			ci.callbacks = this.callbacks.Clone () as Hashtable;
			ci.callbacks1 = this.callbacks1.Clone () as Hashtable;
			ci.callbacks2 = this.callbacks2.Clone () as Hashtable;
			ci.callbacks3 = this.callbacks3.Clone () as Hashtable;
			ci.callbacks4 = this.callbacks4.Clone () as Hashtable;
			return ci;
		}

		/// <summary>
		/// A null key becomes string.Empty because Hashtable rejects null keys. Keys match by
		/// Equals, so a boxed EventType.Close does not match the int with the same value.
		/// </summary>
		public Action Get (object key)
		{
			if (key == null) {
				key = string.Empty;
			}
			return this.callbacks [key] as Action;
		}

		/// <summary>
		/// Unlike Get, Set does not map null, so a null key goes straight to Hashtable, which
		/// throws ArgumentNullException.
		/// </summary>
		public void Set (object key, Action value)
		{
			this.callbacks [key] = value;
		}

		/// <summary>
		/// Delegate + treats a null left side as empty, so the first Add on a key behaves like Set.
		/// Adding the same handler twice makes Run call it twice.
		/// </summary>
		public void Add (object key, Action value)
		{
			this.Set (key, this.Get (key) + value);
		}

		/// <summary>
		/// Each entry in the invocation list is called in its own try block. If the second of three
		/// handlers throws, the exception is logged and the third still runs.
		/// </summary>
		public void Run (object key)
		{
			Action action = this.Get (key);
			if (action != null) {
                for (var i = 0; i < action.GetInvocationList().Length; ++i)
                {
                    System.Delegate d = action.GetInvocationList()[i];
                    try {
                    ((Action)d)();
                       } catch(Exception e) {
                        UnityEngine.Debug.LogException(e);
                    }
                }
			}
		}

		/// <summary>
		/// The cast uses as, so a type mismatch reads as missing. After Set&lt;int&gt;("k", f),
		/// Get&lt;string&gt;("k") returns null, and Add&lt;string&gt;("k", g) then replaces f with
		/// g.
		/// </summary>
		public Action<T1> Get<T1> (object key)
		{
			if (key == null) {
				key = string.Empty;
			}
			return this.callbacks1 [key] as Action<T1>;
		}

		public void Set<T1> (object key, Action<T1> value)
		{
			this.callbacks1 [key] = value;
		}

		public void Add<T1> (object key, Action<T1> value)
		{
			this.Set<T1> (key, this.Get<T1> (key) + value);
		}

		public void Run<T1> (object key, T1 t1)
		{
			Action<T1> action = this.Get<T1> (key);
			if (action != null) {
                for (var i = 0; i < action.GetInvocationList().Length; ++i)
                {
                    System.Delegate d = action.GetInvocationList()[i];
                    try {
                    ((Action<T1>)d)(t1);
                       } catch(Exception e) {
                        UnityEngine.Debug.LogException(e);
                    }
                }
			}
		}

		public Action<T1, T2> Get<T1, T2> (object key)
		{
			if (key == null) {
				key = string.Empty;
			}
			return this.callbacks2 [key] as Action<T1, T2>;
		}

		public void Set<T1, T2> (object key, Action<T1, T2> value)
		{
			this.callbacks2 [key] = value;
		}

		public void Add<T1, T2> (object key, Action<T1, T2> value)
		{
			this.Set<T1, T2> (key, this.Get<T1, T2> (key) + value);
		}

		public void Run<T1, T2> (object key, T1 t1, T2 t2)
		{
			Action<T1, T2> action = this.Get<T1, T2> (key);
            if (action != null) {
                for (var i = 0; i < action.GetInvocationList().Length; ++i)
                {
                    System.Delegate d = action.GetInvocationList()[i];
                    try {
                    ((Action<T1, T2>)d)(t1, t2);
                       } catch(Exception e) {
                        UnityEngine.Debug.LogException(e);
                    }
                }
			}
		}

		public Action<T1, T2, T3> Get<T1, T2, T3>(object key)
		{
			if (key == null) {
				key = string.Empty;
			}
			return this.callbacks3 [key] as Action<T1, T2, T3>;
		}

		public void Set<T1, T2, T3>(object key, Action<T1, T2, T3> value)
		{
			this.callbacks3 [key] = value;
		}

		public void Add<T1, T2, T3>(object key, Action<T1, T2, T3> value)
		{
			this.Set<T1, T2, T3>(key, this.Get<T1, T2, T3> (key) + value);
		}

		public void Run<T1, T2, T3>(object key, T1 t1, T2 t2, T3 t3)
		{
			Action<T1, T2, T3> action = this.Get<T1, T2, T3> (key);
			if (action != null) {
                for (var i = 0; i < action.GetInvocationList().Length; ++i)
                {
                    System.Delegate d = action.GetInvocationList()[i];
                    try {
                    ((Action<T1, T2, T3>)d)(t1, t2, t3);
                       } catch(Exception e) {
                        UnityEngine.Debug.LogException(e);
                    }
                }
			}
		}

		public Action<T1, T2, T3, T4> Get<T1, T2, T3, T4> (object key)
		{
			if (key == null) {
				key = string.Empty;
			}
			return this.callbacks4 [key] as Action<T1, T2, T3, T4>;
		}

		public void Set<T1, T2, T3, T4> (object key, Action<T1, T2, T3, T4> value)
		{
			this.callbacks4 [key] = value;
		}

		public void Add<T1, T2, T3, T4>(object key, Action<T1, T2, T3, T4> value)
		{
			this.Set<T1, T2, T3, T4>(key, this.Get<T1, T2, T3, T4> (key) + value);
		}

		public void Run<T1, T2, T3, T4>(object key, T1 t1, T2 t2, T3 t3, T4 t4)
        {
			Action<T1, T2, T3, T4> action = this.Get<T1, T2, T3, T4> (key);
			if (action != null) {
                for (var i = 0; i < action.GetInvocationList().Length; ++i)
                {
                    System.Delegate d = action.GetInvocationList()[i];
                    try {
                    ((Action<T1, T2, T3, T4>)d)(t1, t2, t3, t4);
                       } catch(Exception e) {
                        UnityEngine.Debug.LogException(e);
                    }
                }
			}
		}
	}
}
