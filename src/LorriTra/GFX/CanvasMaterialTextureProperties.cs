/*
 * Each frame, including in edit mode, writes the serialized UV offset and scale into one named
 * texture property of the material on this object's CanvasRenderer; the material is fetched once
 * and then cached.
 */
using UnityEngine;

namespace LorriTra.GFX {
  [RequireComponent( typeof( CanvasRenderer ))]
  [ExecuteInEditMode]
  public class CanvasMaterialTextureProperties : MonoBehaviour {

    #region Fields

    [Header( "Material" )]
    [SerializeField] string m_TextureName;
    [SerializeField] Vector2 m_UVOffset = Vector2.zero;
    [SerializeField] Vector2 m_UVScale = Vector2.one;

    Material m_Material;

    #endregion

    #region Methods

    void Update() {
      if( m_Material == null ) {
        var cr = GetComponent<CanvasRenderer>();
        if( cr == null ) {
          return;
        }

        // A null material is not cached, so the lookup repeats on later frames until the renderer
        // has one.
        m_Material = cr.GetMaterial();
      }

      if( m_Material != null ) {
        m_Material.SetTextureOffset( m_TextureName, m_UVOffset );
        m_Material.SetTextureScale( m_TextureName, m_UVScale );
      }
    }
    #endregion
  }
}
