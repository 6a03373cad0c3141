/*
 * Returns the first target whose platform list contains the running platform, or null if none
 * matches or Targets is unset.
 */
using System.Linq;
using UnityEngine;

namespace LorriTra
{
	public class CrossPlatformService
	{
		public Target[] Targets { get; set; }

		public Target ActiveTarget
		{
			get
			{
				return (Targets != null) ? Targets.FirstOrDefault(t=> System.Array.IndexOf(t.targetPlatforms, Application.platform) != -1) : null;
			}
		}
	}
}
