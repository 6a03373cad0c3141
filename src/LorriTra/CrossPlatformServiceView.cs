/*
 * Holds the inspector-configured targets and hands them to its CrossPlatformService in Awake;
 * until Awake runs, Targets is null and Service.ActiveTarget returns null.
 */
using LorriTra.Context;
using UnityEngine;


namespace LorriTra
{
	public class CrossPlatformServiceView : MonoBehaviour
	{
		//////////////////////////////////////////////
		// PROPERTIES
		[Header("Properties")]
		[SerializeField]
		private Target[] m_Targets = new Target[0];

		private CrossPlatformService m_Service = new CrossPlatformService();

		//////////////////////////////////////////////
		// FUNCTIONALITY
		public CrossPlatformService Service
		{
			get { return m_Service; }
		}

		//////////////////////////////////////////////
		// MonoBehaviour INTERFACE
		private void Awake()
		{
			m_Service.Targets = m_Targets;
		}
	}
}
