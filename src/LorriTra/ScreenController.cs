/*
 * Sets the device screen sleep timeout once in Awake from the chosen mode: a custom number of
 * seconds, the system setting, or never sleeping.
 */
using UnityEngine;

namespace LorriTra
{
	public class ScreenController : MonoBehaviour
	{

		enum SleepSetMethod { Custom, SystemSettings, Never }

		[Header("Properties")]
		[SerializeField]
		int m_SleepTimeout;

		[SerializeField]
		SleepSetMethod m_SleepSetMethod = SleepSetMethod.SystemSettings;


		void Awake()
		{
			switch (m_SleepSetMethod)
			{
			case SleepSetMethod.Custom:
                // m_SleepTimeout is taken as seconds, as Screen.sleepTimeout expects.
                Screen.sleepTimeout = m_SleepTimeout;
                break;
            case SleepSetMethod.SystemSettings:
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                break;
            case SleepSetMethod.Never:
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                break;
            default:
                break;
			}
        }
    }
}
