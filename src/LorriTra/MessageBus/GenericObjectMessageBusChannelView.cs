/*
 * Bridges a message bus channel, whose value type is named by an inspector string, to a UnityEvent
 * that carries plain objects. Awake resolves the type, fetches the channel and may replay its last
 * value. OnEnable and OnDisable add and remove the forwarding callback, so onValue fires from the
 * bus only while the component is enabled.
 */
using UnityEngine;

namespace LorriTra.MessageBus {

	public class GenericObjectMessageBusChannelView : MonoBehaviour
	{
		[Header("Channel")]
		[SerializeField]
		private string m_ChannelName = string.Empty;
		
		[SerializeField]
		[TypeString(typeof(object), false)]
		private string m_TypeName = string.Empty;
		
		[Header("Properties")]
		[SerializeField]
		private bool m_FireOnLoad = false;
		
		[Header("Events")]
		public TypedUnityEvents.ObjectEvent onValue = new TypedUnityEvents.ObjectEvent();
		
		private IMessageBusChannel m_Channel = null;
		
		public void PublishValue(object value)
		{
			this.m_Channel.Publish(value);
		}

		private void Awake ()
		{
			// Case-insensitive lookup that returns null instead of throwing when the type name
			// cannot be found.
			var type = System.Type.GetType(this.m_TypeName, false, true);
			
			this.m_Channel = MessageBusServiceView.Instance.Service.GetChannel(type, this.m_ChannelName);
			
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
			this.m_Channel.Unsubscribe( Channel_Value );
		}

		private void Channel_Value (object value)
		{
			this.onValue.Invoke( value );
		}
	}
}
