/*
 * Sets Unity's global Time.timeScale; 0 stops scaled time, 1 is normal speed.
 */
namespace LorriTra
{
	using UnityEngine;

	public class TimeView : MonoBehaviour
	{
		public void SetTimeScale(float timeScale)
		{
			Time.timeScale = timeScale;
		}
	}
}
