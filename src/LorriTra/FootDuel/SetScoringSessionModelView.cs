/*
 * Editor context-menu helper that starts saving the serialized ScoringSessionModel to DocumentDB
 * under m_Key.
 */
using UnityEngine;
using LorriTra;
using LorriTra.FootDuel;

namespace LorriTra.FootDuel
{
	public class SetScoringSessionModelView : MonoBehaviour {
		
		[SerializeField]
		private ScoringSessionModel m_Model;
		
		/// <summary>
		/// The default key equals the one LogicScoringDisplay.Initialize loads, so a model saved
		/// here is what that display reads.
		/// </summary>
		[SerializeField, Header ("Properties")]
		private string m_Key = "LastSessionScoringData";
		
		[ContextMenu ("Save Model")]
		public void SaveModel ()
		{
			DocumentDB.SaveAsync<ScoringSessionModel> (this.m_Key, this.m_Model);
		}
	}
}
