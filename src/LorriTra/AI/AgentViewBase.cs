using LorriTra;
using LorriTra.Context;
using UnityEngine;

namespace LorriTra.AI
{
	public class AgentViewBase<TAgentType> : ContextInjectionBase<TAgentType> 
		where TAgentType : IAIRig, new()
	{
		[SerializeField, Header("AgentBase")] bool m_AutoInject = false;

		private void Awake()
		{
			// With auto inject off, injection and Initialize are left to whoever owns the context.
			if (m_AutoInject)
			{
				ContextService.Default.InjectInstance(m_Instance);
				m_Instance.Initialize();
			}
		}

		/// <summary>
		/// The rig leaves the AI service with its view, as a logic view's logic is disposed with it.
		/// </summary>
		private void OnDestroy()
		{
			m_Instance.Dispose();
		}
	}
}
