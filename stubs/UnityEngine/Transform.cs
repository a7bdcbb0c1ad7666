// Stand-in for Unity's Transform and RectTransform: the hierarchy, sibling order, Find by path
// and local/world position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform> ();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.TransformPoint (_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse (_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler (value); } }

		public Vector3 lossyScale {
			get { return _parent == null ? _localScale : Vector3.Scale (_parent.lossyScale, _localScale); }
		}

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 q = _localPosition + _localRotation * Vector3.Scale (_localScale, p);
			return _parent == null ? q : _parent.TransformPoint (q);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			if (_parent != null)
				p = _parent.InverseTransformPoint (p);
			Vector3 q = Quaternion.Inverse (_localRotation) * (p - _localPosition);
			return new Vector3 (q.x / _localScale.x, q.y / _localScale.y, q.z / _localScale.z);
		}

		/// <summary>Rotates by the Euler angles in the object's own space.</summary>
		public void Rotate (Vector3 eulers) { _localRotation = _localRotation * Quaternion.Euler (eulers); }

		public Transform parent { get { return _parent; } set { SetParent (value, true); } }

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild (int index) { return children[index]; }

		public void SetParent (Transform p) { SetParent (p, true); }

		/// <summary>Keeps the world position, rotation and scale unless worldPositionStays is false.</summary>
		public void SetParent (Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Siblings.Remove (this);
			_parent = p;
			Siblings.Add (this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3 (scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			World.Sync (gameObject);
		}

		/// <summary>Finds a descendant by a slash-separated path of names, or null.</summary>
		public Transform Find (string path)
		{
			Transform t = this;
			foreach (var part in path.Split ('/')) {
				t = t.children.Find (c => !c.destroyed && c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		List<Transform> Siblings { get { return _parent != null ? _parent.children : World.Roots; } }

		public int GetSiblingIndex () { return Siblings.IndexOf (this); }

		public void SetSiblingIndex (int index)
		{
			var list = Siblings;
			list.Remove (this);
			list.Insert (Math.Max (0, Math.Min (index, list.Count)), this);
		}

		public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }

		internal RectTransform ReplaceWithRect ()
		{
			var r = new RectTransform ();
			r.gameObject = gameObject;
			r._localPosition = _localPosition;
			r._localRotation = _localRotation;
			r._localScale = _localScale;
			r._parent = _parent;
			r.children = children;
			foreach (var c in children)
				c._parent = r;
			var list = Siblings;
			list[list.IndexOf (this)] = r;
			gameObject.ReplaceTransform (r);
			return r;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// A plain field in this stub: setting it resizes nothing, and no anchors or rect follow
		/// from it, unlike Unity's RectTransform.
		/// </summary>
		public Vector2 sizeDelta;
	}
}
