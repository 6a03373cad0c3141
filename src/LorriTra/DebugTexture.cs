/*
 * Keeps a screen-sized RGBA32 texture and draws it over the whole screen on every GUI pass, so
 * other code can draw on it through the texture property; Clear paints every pixel with the fill
 * color.
 */
using ProtoTurtle.BitmapDrawing;

using UnityEngine;

namespace LorriTra
{
    public class DebugTexture : MonoBehaviour
    {
        [Header("Configuration")]
        [SerializeField]
        private Color m_FillColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        [SerializeField]
        private Texture2D m_Texture = default;

        public Texture2D texture { get => m_Texture; set => m_Texture = value; }

        public void Clear()
        {
            // Apply uploads the painted pixels, without which the overlay drawn in OnGUI would not
            // show the cleared state.
            m_Texture.DrawFilledRectangle(new Rect(0, 0, m_Texture.width, m_Texture.height), m_FillColor);
            m_Texture.Apply();
        }

        private void Awake()
        {
            m_Texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false, true);
            // Point filtering keeps single drawn pixels sharp instead of blending them with their
            // neighbours.
            m_Texture.filterMode = FilterMode.Point;
            m_Texture.wrapMode = TextureWrapMode.Clamp;

            Clear();
        }

        private void Update()
        {
            // Follows window size changes so the overlay keeps one texel per screen pixel.
            if (m_Texture.width != Screen.width
                || m_Texture.height != Screen.height)
            {
                m_Texture.Resize(Screen.width, Screen.height);
            }
        }

        private void OnGUI()
        {
            GUI.DrawTexture(
                new Rect(0, 0, Screen.width, Screen.height),
                m_Texture);
        }
    }
}
