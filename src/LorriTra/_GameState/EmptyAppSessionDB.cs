/*
 * A shared no-op session tracker that GameState returns when no instance exists. Its uptime is
 * always 0, and its session calls only log a warning.
 */
namespace LorriTra._GameState
{
	using UnityEngine;

    public class EmptyAppSessionDB : IAppSessionDB
	{
		private static EmptyAppSessionDB m_Default = new EmptyAppSessionDB();

		public static IAppSessionDB Default
		{
			get { return m_Default; }
		}

		public int totalUpTime
		{
			get { return 0; }
		}

		public void StartSession()
		{
			Debug.LogWarning("Using Empty Service");
		}

		public void EndSession()
		{
			Debug.LogWarning("Using Empty Service");
		}
	}
}
