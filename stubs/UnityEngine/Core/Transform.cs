// Stand-in for UnityEngine.Transform: parent/children hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public partial class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
		Transform m_Parent;
		readonly List<Transform> m_Children = new List<Transform>();

		/// <summary>Stand-in only: parent and children without the null rule.</summary>
		public Transform StandInParent { get { return m_Parent; } set { m_Parent = value; } }
		public List<Transform> StandInChildren { get { return m_Children; } }


		// ---- hierarchy ----
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while ((object)t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// An index outside 0 to childCount - 1 throws the List's ArgumentOutOfRangeException here,
		/// where Unity throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == m_Parent) return;
			for (var t = p; (object)t != null; t = t.m_Parent)
				if (t == this) { Debug.LogError("Can't set a transform's parent to itself or its child"); return; }
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			Engine.Reparent(this, p);
			if (worldPositionStays)
			{
				m_LocalRotation = (object)m_Parent == null ? rot : Mul(Inv(m_Parent.rotation), rot);
				var ps = (object)m_Parent == null ? new Vector3(1f, 1f, 1f) : m_Parent.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				position = pos;
			}
		}
		public bool IsChildOf(Transform p) { for (var t = this; (object)t != null; t = t.m_Parent) if (t == p) return true; return false; }
		public void SetSiblingIndex(int index)
		{
			var list = Engine.Siblings(this);
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (var c in t.m_Children) if (c.gameObject.name == part) { found = c; break; }
				if ((object)found == null) return null;
				t = found;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// ---- local values ----
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = Norm(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		// ---- world values ----
		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { localPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : Mul(m_Parent.rotation, m_LocalRotation); }
			set { localRotation = (object)m_Parent == null ? value : Mul(Inv(m_Parent.rotation), value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This is the component-by-component product of the local scales up the chain, with the
		/// rotations between levels ignored. Unity derives lossyScale from the world matrix, so the
		/// two can differ when a child is rotated under a parent with non-uniform scale. For
		/// example, a parent scaled (2, 1, 1) with a child turned 90 degrees about z gives (2, 1,
		/// 1) here.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				if ((object)m_Parent == null) return m_LocalScale;
				var p = m_Parent.lossyScale;
				return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			}
		}
		public Vector3 right { get { return Rot(rotation, new Vector3(1f, 0f, 0f)); } set { rotation = Quaternion.FromToRotation(new Vector3(1f, 0f, 0f), value); } }
		public Vector3 up { get { return Rot(rotation, new Vector3(0f, 1f, 0f)); } set { rotation = Quaternion.FromToRotation(new Vector3(0f, 1f, 0f), value); } }
		public Vector3 forward { get { return Rot(rotation, new Vector3(0f, 0f, 1f)); } set { rotation = Quaternion.LookRotation(value); } }

		// ---- space conversion ----
		public Vector3 TransformPoint(Vector3 p)
		{
			var s = m_LocalScale;
			var v = Add(Rot(m_LocalRotation, new Vector3(p.x * s.x, p.y * s.y, p.z * s.z)), m_LocalPosition);
			return (object)m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = (object)m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			var v = Rot(Inv(m_LocalRotation), new Vector3(local.x - m_LocalPosition.x, local.y - m_LocalPosition.y, local.z - m_LocalPosition.z));
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return Rot(rotation, d); }

		// ---- movement ----
		public void Translate(Vector3 translation, Space relativeTo) { position = Add(position, relativeTo == Space.World ? translation : TransformDirection(translation)); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = Mul(m_LocalRotation, q);
			else rotation = Mul(q, rotation);
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) axis = TransformDirection(axis);
			rotation = Mul(Quaternion.AngleAxis(angle, axis), rotation);
		}
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = Add(worldPosition, Neg(position));
			if (d.x != 0f || d.y != 0f || d.z != 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- plain maths on fields, so the hierarchy does not depend on operator overloads ----
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		static Vector3 Neg(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		static Quaternion Inv(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0f) return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		static Quaternion Norm(Quaternion q)
		{
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n < 1e-6f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
		static Vector3 Rot(Quaternion q, Vector3 v)
		{
			float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
			float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
			float wx = q.w * x, wy = q.w * y, wz = q.w * z;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
	}
}
