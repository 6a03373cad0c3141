/*
 * Awake copies the inspector target frame rate into the UnityDisplay instance provided by
 * ContextDefinitionBase.
 */
using LorriTra.Context;
using UnityEngine;

namespace LorriTra._OS.Internal
{
	public class UnityDisplayDefinition : ContextDefinitionBase<UnityDisplay, IDisplay>
	{
		[SerializeField] private int m_TargetFrameRate = 30;

		public void Awake()
		{
			m_Instance.TargetFrameRate = m_TargetFrameRate;
		}
	}
}
