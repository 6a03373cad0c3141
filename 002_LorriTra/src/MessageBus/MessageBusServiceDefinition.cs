using System;
using UnityEngine;

namespace LorriTra.MessageBus
{

	/// <summary>
	/// Registers a MessageBusService under a context name, exposed as IMessageBusService.
	/// </summary>
	public class MessageBusServiceDefinition : MonoBehaviour, IContextObjectDefinition, IContextObjectInjection
	{
		[Header("Properties")]
		[SerializeField]
		private string m_ContextName = "Default";
		
		private MessageBusService m_Service = new MessageBusService();
		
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
				return this.m_Service;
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
				return this.m_Service;
			}
		}
	}
}
