// Stand-in for UnityEngine's Transform (the Unity engine can't be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Local position, rotation and scale under a parent; world values are the parents' TRS applied in turn.
	public class Transform : Component, System.Collections.IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _localPosition = new Vector3(0f, 0f, 0f);
		Quaternion _localRotation = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 _localScale = new Vector3(1f, 1f, 1f);

		internal Transform() { }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : Mul(_parent.rotation, _localRotation); }
			set { _localRotation = _parent == null ? value : Mul(Inverse(_parent.rotation), value); }
		}

		/// <summary>
		/// Multiplies scales axis by axis and ignores parent rotation, unlike Unity, whose
		/// lossyScale skews under a rotated parent.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Scale(_parent.lossyScale, _localScale); }
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return _children.Count; } }

		public int GetChildCount() { return _children.Count; }

		public System.Collections.IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		/// <summary>
		/// Out of range throws ArgumentOutOfRangeException here, where Unity throws a
		/// UnityException with this message.
		/// </summary>
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= _children.Count) throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
			return _children[index];
		}

		// By name among the children, or a path "A/B" down through them; inactive children count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t._children)
					if (c._gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void DetachChildren()
		{
			foreach (Transform c in _children.ToArray()) c.SetParent(null, true);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = Rotate(_localRotation, Scale(_localScale, position));
			p = new Vector3(p.x + _localPosition.x, p.y + _localPosition.y, p.z + _localPosition.z);
			return _parent == null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = _parent == null ? position : _parent.InverseTransformPoint(position);
			p = new Vector3(p.x - _localPosition.x, p.y - _localPosition.y, p.z - _localPosition.z);
			p = Rotate(Inverse(_localRotation), p);
			return new Vector3(Div(p.x, _localScale.x), Div(p.y, _localScale.y), Div(p.z, _localScale.z));
		}

		// Relative to the object's own axes, as Unity's default Space.Self.
		public void Rotate(Vector3 axis, float angle) { _localRotation = Mul(_localRotation, Quaternion.AngleAxis(angle, axis)); }

		// Setting parent keeps the world position, rotation and scale, as in Unity.
		internal void SetParent(Transform newParent, bool keepWorld)
		{
			if (newParent == (object)_parent) return;
			for (Transform t = newParent; t != null; t = t._parent)
				if (t == (object)this) { Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool wasActive = _gameObject.activeInHierarchy;
			if ((object)_parent != null) _parent._children.Remove(this);
			_parent = newParent;
			if ((object)newParent != null) newParent._children.Add(this);
			if (keepWorld)
			{
				position = wp;
				rotation = wr;
				_localScale = newParent == null ? ws : DivScale(ws, newParent.lossyScale);
			}
			if (wasActive != _gameObject.activeInHierarchy) Engine.Refresh(_gameObject);
		}

		// ---- the maths, on the components only ----

		static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n <= 0f) return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			float cx = q.y * v.z - q.z * v.y, cy = q.z * v.x - q.x * v.z, cz = q.x * v.y - q.y * v.x;
			float dx = q.y * cz - q.z * cy, dy = q.z * cx - q.x * cz, dz = q.x * cy - q.y * cx;
			return new Vector3(v.x + 2f * (q.w * cx + dx), v.y + 2f * (q.w * cy + dy), v.z + 2f * (q.w * cz + dz));
		}

		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 DivScale(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
