/*
 * Exposes Application.targetFrameRate as an IDisplay property, reading and writing it directly.
 */
using UnityEngine;

namespace LorriTra._OS
{
	public class UnityDisplay: IDisplay
	{
		public int TargetFrameRate
		{
			get { return Application.targetFrameRate; }
			set { Application.targetFrameRate = value; }
		}
	}
}
