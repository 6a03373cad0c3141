/*
 * Copies a Vector3's components into a new array or list in x, y, z order; each call allocates a
 * fresh collection.
 */
namespace LorriTra
{
	using System.Collections.Generic;
	using UnityEngine;

	public static class Vector3Extensions
	{
		public static float[] ToArray(this Vector3 vector3)
		{
			return new float[] { vector3.x, vector3.y, vector3.z };
		}

		public static List<float> ToList(this Vector3 vector3)
		{
			return new List<float>() { vector3.x, vector3.y, vector3.z };
		}
	}
}
