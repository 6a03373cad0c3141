/*
 * Opens a web address through Application.OpenURL. Trigger uses the stored URL, SetAndTrigger
 * stores a new one first, and the obsolete OpenURL opens without storing.
 */
using UnityEngine;

namespace LorriTra
{
    public class OpenURLView : MonoBehaviour
    {

        [SerializeField] string m_URL = string.Empty;

        public string url
        {
			get { return m_URL; }
			set { m_URL = value; }
        }

        [System.Obsolete]
        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

		public void SetAndTrigger (string url)
		{
			m_URL = url;
			Application.OpenURL (url);
		}

		public void Trigger()
		{
			Application.OpenURL (m_URL);
		}

    }
}
