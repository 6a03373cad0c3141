/*
 * Sends the current m_IsPause value as OnApplicationPause to the game objects in the scene.
 */
using UnityEngine;


namespace LorriTra
{
	/*
	 * Simulates application pause
	 */
	public class SimulateApplicationPause : MonoBehaviour
	{
		[Header( "Properties" )]
		[SerializeField]
		private bool m_IsPause = false;


		[ContextMenu( "Trigger" )]
		public void Trigger()
		{
			// Each Transform found here stands for one game object, and SendMessage reaches every
			// script on that object.
			foreach ( Transform t in FindObjectsOfType(typeof(Transform)) )
			{
				t.SendMessage("OnApplicationPause", m_IsPause);
			}
		}
	}
}
