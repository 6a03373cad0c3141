/*
 * Copies a serialized color onto a material every frame, in edit mode too, so Inspector changes
 * show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GlobalMaterialProperties : MonoBehaviour
{
    [SerializeField] private Material m_Target;
    [SerializeField] private Color m_MainColor = Color.white;

    private void Update()
    {
        m_Target.color = m_MainColor;
    }
}
