/*
 * After Unity deserializes the inspector data, compiles the stored pattern into the booter logic's
 * restart regex; nothing is written back on serialization.
 */
using UnityEngine;
using LorriTra.FootDuel;
using System.Text.RegularExpressions;

namespace LorriTra.FootDuel
{
	public class LogicScoringFlowBooterView : LogicViewBase<LogicScoringFlowBooter>, ISerializationCallbackReceiver
	{
		[SerializeField, Header ("Properties")]
		private string m_HandledRestartURL;

		#region implemented abstract members of LogicViewBase

		public void OnAfterDeserialize ()
		{
			// An empty pattern matches every url.
			this.Logic.HandledRestartURL = new Regex(m_HandledRestartURL);
		}

		public void OnBeforeSerialize ()
		{
		}

		#endregion
	}
}
