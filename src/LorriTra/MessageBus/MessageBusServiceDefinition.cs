using System;
using UnityEngine;

namespace LorriTra.MessageBus
{

	/// <summary>
	/// Registers the MessageBusServiceView singleton's service under a context name, exposed as
	/// IMessageBusService, so the context and the singleton share one bus.
	/// </summary>
	public class MessageBusServiceDefinition : MonoBehaviour, IContextObjectDefinition, IContextObjectInjection
	{
		[Header("Properties")]
		[SerializeField]
		private string m_ContextName = "Default";
		
		public string ObjectName
		{
			get
			{
				return this.m_ContextName;
			}
		}
		
		public object Instance
		{
			get
			{
				return MessageBusServiceView.Instance.Service;
			}
		}
		
		public Type RegisteringType
		{
			get
			{
				return typeof(IMessageBusService);
			}
		}
		
		public IMessageBusService Service
		{
			get
			{
				return MessageBusServiceView.Instance.Service;
			}
		}
	}
}
