// Stand-in for the Unity engine: Transform (hierarchy and local/world position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
		Quaternion m_LocalRotation = Quaternion.identity;

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

		public Matrix4x4 localToWorldMatrix => m_Parent == null ? LocalMatrix : m_Parent.localToWorldMatrix * LocalMatrix;
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		Matrix4x4 LocalMatrix => Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];
		/// <summary>
		/// Enumerates a copy of the child list taken when the loop starts, so reparenting children
		/// inside a foreach skips none of them; Unity's enumerator reads the live children by
		/// index, where such a loop can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() => new List<Transform>(m_Children).GetEnumerator();
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p != null && p.IsChildOf(this)) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
			}
			Engine.Refresh(gameObject);
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				t = part == ".." ? t.m_Parent : t.m_Children.Find(c => c.name == part && !c.m_Destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
		public void LookAt(Vector3 p, Vector3 worldUp) { Vector3 d = p - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp); }
		public void LookAt(Transform t) => LookAt(t.position, Vector3.up);
		public void LookAt(Transform t, Vector3 worldUp) => LookAt(t.position, worldUp);
		public void Rotate(Vector3 euler, Space space) => Rotate(Quaternion.Euler(euler), space);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public void Rotate(Vector3 axis, float angle) => Rotate(Quaternion.AngleAxis(angle, axis), Space.Self);
		public void Rotate(Vector3 axis, float angle, Space space) => Rotate(Quaternion.AngleAxis(angle, axis), space);
		void Rotate(Quaternion q, Space space)
		{
			if (space == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Translate(Vector3 t) => Translate(t, Space.Self);
		public void Translate(Vector3 t, Space space) => position += space == Space.Self ? TransformDirection(t) : t;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

		/// <summary>This transform and its descendants, depth first.</summary>
		internal IEnumerable<Transform> Walk(bool includeInactive = true)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in m_Children.ToArray())
				foreach (Transform t in c.Walk(includeInactive))
					yield return t;
		}
	}
}
