/*
 * Singleton view hosting the message bus service, which it wires to the Unity scheduler after base
 * initialization.
 */
using UnityEngine;

namespace LorriTra.MessageBus
{
	public class MessageBusServiceView : SingletonServiceView<IMessageBusService, MessageBusService, MessageBusServiceView>
	{
		protected override void Initialize()
		{
			base.Initialize();
			
			this.m_Service.SchedulerService = UnitySchedulerServiceView.Service;
		}
	}
}
