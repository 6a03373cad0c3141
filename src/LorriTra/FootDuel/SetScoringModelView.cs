/*
 * Editor context-menu helper that starts saving the serialized ScoringModel to DocumentDB under
 * m_Key; the returned result is neither awaited nor checked.
 */
using UnityEngine;
using LorriTra;
using LorriTra.FootDuel;

namespace LorriTra.FootDuel
{
	public class SetScoringModelView : MonoBehaviour {

		[SerializeField]
		private ScoringModel m_Model;

		[SerializeField, Header ("Properties")]
		private string m_Key = string.Empty;

		[ContextMenu ("Save Model")]
		public void SaveModel ()
		{
			DocumentDB.SaveAsync<ScoringModel> (
				this.m_Key, 
				this.m_Model
				);
		}
	}
}
