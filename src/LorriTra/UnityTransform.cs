/*
 * Adapter exposing a Unity Transform through ITransform, forwarding position, rotation and
 * direction vectors so writes move the real object. Equality compares the wrapped Transform, so
 * two wrappers of the same Transform are equal and a wrapper equals its raw Transform. Comparisons
 * use Unity's Object equality, so a wrapper around null or a destroyed Transform equals null.
 */
namespace LorriTra
{
	using System;
	using UnityEngine;

	public class UnityTransform : ITransform
	{
		private Transform m_Transform;

		public UnityTransform(Transform transform)
		{
			this.m_Transform = transform;
		}

		public Transform source
		{
			get { return this.m_Transform; }
		}

		#region Public Interface
		public Vector3 position
		{
			get { return this.m_Transform.position; }
			set { this.m_Transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return this.m_Transform.rotation; }
			set { this.m_Transform.rotation = value; }
		}
		#endregion

		#region Directional Helpers

		/// <summary>
		/// Setting forward rotates the Transform so that axis points along the vector; right and up
		/// behave the same way.
		/// </summary>
		public Vector3 forward
		{
			get { return this.m_Transform.forward; }
			set { this.m_Transform.forward = value; }
		}

		public Vector3 right
		{
			get { return this.m_Transform.right; }
			set { this.m_Transform.right = value; }
		}

		public Vector3 up
		{
			get { return this.m_Transform.up; }
			set { this.m_Transform.up = value; }
		}
		#endregion

		#region ValueType Source Interface
		public override bool Equals(object obj)
		{
			if (obj is UnityTransform)
			{
				UnityTransform transform = (UnityTransform)obj;
				return (transform != null && this.m_Transform == transform.m_Transform);
			}
			else if (obj is Transform)
			{
				Transform transform = (Transform)obj;
				return (transform != null && this.m_Transform == transform);
			}

			if (obj == null && this.m_Transform == null)
			{
				return true;
			}

			return false;
		}

		public bool Equals(UnityTransform val)
		{
			return (val != null && this.m_Transform == val.m_Transform);
		}

		public bool Equals(Transform val)
		{
			return (val != null && this.m_Transform == val);
		}

		/// <summary>
		/// Hash of the wrapped Transform, or 0 for none, matching Equals comparing wrapped
		/// Transforms.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.m_Transform != null) ? this.m_Transform.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return (this.m_Transform != null) ? this.m_Transform.ToString() : string.Empty;
		}

		public static bool operator ==(UnityTransform a, UnityTransform b)
		{
			// True when both are null, when one is null and the other wraps no Transform, or when
			// both wrap the same Transform.
			if (((object)a == null && (object)b == null) || (((object)a == null && b.m_Transform == null) || ((object)b == null && a.m_Transform == null)) || ((object)a != null && (object)b != null && a.m_Transform == b.m_Transform))
			{
				return true;
			}

			return false;
		}

		public static bool operator !=(UnityTransform a, UnityTransform b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Each cast allocates a new wrapper; wrappers made from the same Transform still compare
		/// equal.
		/// </summary>
		public static explicit operator UnityTransform(Transform tr)
		{
			return new UnityTransform(tr);
		}

		/// <summary>
		/// Unwraps directly; a null wrapper here throws NullReferenceException.
		/// </summary>
		public static implicit operator Transform(UnityTransform tr)
		{
			return tr.m_Transform;
		}
		#endregion
	}
}
