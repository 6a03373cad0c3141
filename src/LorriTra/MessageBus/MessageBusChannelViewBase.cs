/*
 * Generic base for components that link a named typed message bus channel to a UnityEvent of the
 * same value type. Awake fetches the channel from the singleton bus. If m_FireOnLoad is set and
 * the channel already holds a value, Awake raises onValue once right away. OnEnable and OnDisable
 * attach and detach the forwarding callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace LorriTra.MessageBus {
	public class MessageBusChannelViewBase<TType, TEvent> : MonoBehaviour
		where TEvent : UnityEvent<TType>, new()
	{
		[Header("Channel")]
		[SerializeField]
		private string m_ChannelName = string.Empty;
		
		[Header("Properties")]
		[SerializeField]
		private bool m_FireOnLoad = false;
		
		[Header("Events")]
		public TEvent onValue = new TEvent();
		
		private IMessageBusChannel<TType> m_Channel = null;
		
		public void PublishValue(TType value)
		{
			this.m_Channel.Publish(value);
		}
		
		public void PublishValue(object value)
		{
			// The channel converts the value; one that cannot be converted is published as
			// default(TType) instead of throwing.
			this.m_Channel.Publish(value);
		}
		
		public void Trigger()
		{
			// Trigger replays the stored value on demand. Nothing is raised if the channel has
			// never been published to.
			if (this.m_Channel.HasLastValue)
			{
				this.onValue.Invoke(this.m_Channel.LastValue);
			}
		}

		private void Awake ()
		{
			// Channels are shared by name, so every view using this name reads and writes the same
			// channel.
			this.m_Channel = MessageBusServiceView.Instance.Service.GetTypedChannel<TType>(this.m_ChannelName);
			
			if (this.m_FireOnLoad && this.m_Channel.HasLastValue)
			{
				Channel_Value( this.m_Channel.LastValue );
			}				
		}

		private void OnEnable ()
		{
			this.m_Channel.Subscribe( Channel_Value );
		}

		private void OnDisable ()
		{
			// Skips unsubscribing when Awake never stored a channel.
			if (this.m_Channel != null)
			{
				this.m_Channel.Unsubscribe( Channel_Value );
			}
		}

		private void Channel_Value (TType value)
		{
			this.onValue.Invoke( value );
		}
	}
}
