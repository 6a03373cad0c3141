/*
 * Copies a serialized sprite and enabled state onto a UI Image obtained through a SourceProxy,
 * setting the sprite when the link arrives and re-applying both values every Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra
{
    public class ImageProxy : MonoBehaviour
    {
        [SerializeField]
        private Sprite m_Sprite;

        private Image m_Image;

        [Header("Properties")]
        [SerializeField]
        SourceProxy m_ImageSource = new SourceProxy();

        [SerializeField]
        bool m_IsEnabled = true;

        void OnEnable()
        {
            m_ImageSource.GetLink<Image>((image) => 
            {
                m_Image = image;
                m_Image.sprite = m_Sprite;
            });
        }

        void Update()
        {
            if (m_Image != null)
            {
                m_Image.enabled = m_IsEnabled;
                m_Image.sprite = m_Sprite;
            }
        }
    }
}
