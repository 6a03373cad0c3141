/*
 * Provides named, typed message channels that queue published values and deliver them on a later
 * main-thread update through an injected scheduler. MessageBusService creates each channel on
 * first request, hands it the service's scheduler and caches it by name. A channel records each
 * published value as its last value, enqueues it and schedules SendQueue, which drains the queue
 * to the typed callbacks and then the object callbacks.
 */
using UnityEngine;
using LorriTra.Context;
using System.Collections.Generic;
using System;
using System.Reflection;

namespace LorriTra.MessageBus {

    public class MessageBusChannel<TType> : IMessageBusChannel<TType>, IContextInjectionHandler
	{
		[Inject]
		public ISchedulerService SchedulerService { get; set; }
		
		public void OnAllPropertiesInjected()
		{
			// Flushes anything published before the scheduler arrived, since Publish could not
			// schedule a send without one.
			this.SchedulerService.ScheduleOnceNextUpdateOnMainThread(this.SendQueue);
		}
		
		private bool m_HasLastValue = false;
		
		public bool HasLastValue
		{
			get
			{
				return this.m_HasLastValue;
			}
		}

		private Queue<TType> m_Queue = new Queue<TType>();

		/// <summary>
		/// Empty static placeholders make both delegates non-null from the start. They are never
		/// removed, so a scheduled SendQueue drains the queue even with no real subscriber. A later
		/// subscriber then sees earlier values only through LastValue.
		/// </summary>
		private Action<TType> m_TypedCallbacks = Dummy;
		private Action<object> m_Callbacks = DummyObj;

		private TType m_LastValue = default(TType);
		
		object IMessageBusChannel.LastValue
		{
			get
			{
				return this.m_LastValue;
			}
		}
		
		public TType LastValue
		{
			get
			{
				return this.m_LastValue;
			}
		}

        public Type ValueType
        {
            get
            {
                return typeof(TType);
            }
        }

		public void Publish (object value)
		{
			TType typedValue = default( TType );
			
			try
			{
				// A value already of TType is cast directly; otherwise Convert.ChangeType is
				// tried. For example, on an int channel "7" sends 7, while "seven" or null sends
				// 0.
				typedValue = value is TType ? (TType) value : (TType) System.Convert.ChangeType(value, typeof(TType));
			}
			catch (Exception)
			{
			}

			this.Publish( typedValue );
		}

		public void Publish (TType value)
		{
			m_LastValue = value;
			
			this.m_HasLastValue = true;
			
			m_Queue.Enqueue( value );
			
			// Each publish schedules a send, but each value is delivered once and in order,
			// because the first SendQueue run empties the queue.
			if (this.m_TypedCallbacks != null && this.SchedulerService != null)
			{
				this.SchedulerService.ScheduleOnceNextUpdateOnMainThread(this.SendQueue);
			}
		}

		public void Subscribe (Action<object> callback)
		{
			this.m_Callbacks += callback;
			
			if (this.SchedulerService != null)
			{
				this.SchedulerService.ScheduleOnceNextUpdateOnMainThread(this.SendQueue);
			}
		}

		public void Subscribe (Action<TType> callback)
		{
			this.m_TypedCallbacks += callback;
			
			if (this.SchedulerService != null)
			{
				this.SchedulerService.ScheduleOnceNextUpdateOnMainThread(this.SendQueue);
			}
		}

		public void Unsubscribe (Action<object> callback)
		{
			this.m_Callbacks -= callback;
		}

		public void Unsubscribe (Action<TType> callback)
		{
			this.m_TypedCallbacks -= callback;
		}

		private static void Dummy(TType value)
		{
		}
		
		private static void DummyObj(object value)
		{
		}
		
		private void SendQueue ()
		{
			if (m_TypedCallbacks != null || m_Callbacks != null)
			{
				while (m_Queue.Count > 0 )
				{
					TType value = m_Queue.Dequeue();
					
					if (m_TypedCallbacks != null)
					{
						m_TypedCallbacks( value );
					}
					
					if (m_Callbacks != null)
					{
						m_Callbacks( value );
					}
				}
			}
		}
	}

	public class MessageBusService : IMessageBusService
	{
		private Dictionary<string, object> m_Channels = new Dictionary<string, object>();

		[Inject]
		public ISchedulerService SchedulerService { get; set; }
		
		public IMessageBusChannel<TType> GetTypedChannel<TType> (string channelName)
		{
			// Keyed by name alone. An existing name is returned through an as-cast, which yields
			// null when the cached channel does not implement IMessageBusChannel<TType>.
			if (!m_Channels.ContainsKey( channelName ))
			{
				MessageBusChannel<TType> c = new MessageBusChannel<TType>();
				c.SchedulerService = this.SchedulerService;			
				m_Channels.Add(channelName, c);
			}
			
			var castedChannel = m_Channels[ channelName ] as IMessageBusChannel<TType>;

			return castedChannel;
		}
		
		public IMessageBusChannel GetChannel(Type valueType, string channelName)
		{
			if (!m_Channels.ContainsKey( channelName ))
			{
				// Builds MessageBusChannel<valueType> by reflection, which is the same class
				// GetTypedChannel creates, so both methods can share a channel by name.
				var messageBusChannelType = typeof(MessageBusChannel<>).MakeGenericType(valueType);
				ConstructorInfo constructorInfo = messageBusChannelType.GetConstructor( new Type[ 0 ] );
				
				object instance = constructorInfo.Invoke( new object[ 0 ] );
				
				var messageChannel = (IMessageBusChannel)instance;
				
				var property = messageBusChannelType.GetProperty("SchedulerService");
				var setMethod = property.GetSetMethod();
				setMethod.Invoke(messageChannel, new System.Object[] { this.SchedulerService, });
				
				m_Channels.Add(channelName, messageChannel);
			}
			
			var castedChannel = m_Channels[ channelName ] as IMessageBusChannel;

			return castedChannel;
		}
		
		private void AOTHints()
		{
			var bChannel = GetTypedChannel<bool>(string.Empty);
            var iChannel = GetTypedChannel<int>(string.Empty);
            var sChannel = GetTypedChannel<string>(string.Empty);
            var fChannel = GetTypedChannel<float>(string.Empty);
		}
	}
}
