/*
 * Holds a triangle's three corner transforms and the Referential transform that defines its local
 * space.
 */
using System;
using UnityEngine;

namespace LorriTra.Math 
{
	[Serializable]
	public class UnityWorldBarycentricRegion
	{
		public Transform A = null;
		public Transform B = null;
		public Transform C = null;
		public Transform Referential = null;
	}
}
