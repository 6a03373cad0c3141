/*
 * Serializable pairing of a target id with its runtime platforms; CrossPlatformService matches the
 * running platform against targetPlatforms, and TargetActivator matches targetId against its
 * activation entries.
 */
using System;
using UnityEngine;

namespace LorriTra
{
	[Serializable]
	public class Target
	{
		//////////////////////////////////////////////
		// PROPERTIES
		[SerializeField]
		private string m_TargetId = string.Empty;

		[SerializeField]
		private RuntimePlatform[] m_TargetPlatforms = new RuntimePlatform[0];

		//////////////////////////////////////////////
		// FUNCTIONALITY
		public string targetId
		{
			get { return m_TargetId; }
			set { m_TargetId = value; }
		}

		public RuntimePlatform[] targetPlatforms
		{
			get { return m_TargetPlatforms; }
			set { m_TargetPlatforms = value; }
		}
	}
}
