namespace LorriTra
{
	using UnityEngine;

	/// <summary>
	/// Inspector attribute carrying a message; order sets its drawing order among property
	/// attributes.
	/// </summary>
	public class DescriptionAttribute : PropertyAttribute 
	{
		[SerializeField]
		private string m_Message;

		public DescriptionAttribute(string message, int order = 0)
		{
			this.m_Message = message;
			this.order = order;
		}

		public string message { get { return m_Message; } set { m_Message = value; } }
	}
}
