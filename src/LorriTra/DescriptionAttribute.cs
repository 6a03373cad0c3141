/*
 * Inspector attribute that carries a message and a MessageType for a field; order is the
 * PropertyAttribute drawing order.
 */
namespace LorriTra
{
	using UnityEngine;

	public class DescriptionAttribute : PropertyAttribute 
	{
		[SerializeField]
		private string m_Message;

		/// <summary>
		/// messageType stays None when this constructor is used directly.
		/// </summary>
		public DescriptionAttribute(string message, int order = 0)
		{
			this.m_Message = message;
			this.order = order;
		}

		public DescriptionAttribute(string message, MessageType messageType, int order = 0) : this(message, order)
		{
			this.messageType = messageType;
		}

		public string message { get { return m_Message; } set { m_Message = value; } }
		public MessageType messageType { get; set; }
	}

	/// <summary>
	/// How a description is boxed in the inspector.
	/// </summary>
	public enum MessageType { None, Info, Warning, Error }
}
