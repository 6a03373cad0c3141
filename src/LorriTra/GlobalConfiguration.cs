/*
 * A record of serialized fields holding an id, one integer and one string value, plus the constant
 * key "Global"; the strings default to empty.
 */
namespace LorriTra
{
	using UnityEngine;

	public class GlobalConfiguration
	{
		public const string Key = "Global";

		#region Public Properties

		public string id { get { return m_Id; } set { m_Id = value; } }
		public int intValue { get { return m_IntValue; } set { m_IntValue = value; } }
		public string stringValue { get { return m_StringValue; } set { m_StringValue = value; } }

		#endregion

		#region Private Properties

		[SerializeField]
		private string m_Id = string.Empty;
		[SerializeField]
		private int m_IntValue;
		[SerializeField]
		private string m_StringValue = string.Empty;

        #endregion
    }
}
