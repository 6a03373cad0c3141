/*
 * A plain UI Graphic that claims drag events through IDragHandler and ignores them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LorriTra
{
    public class SimpleGraphic : Graphic, IDragHandler
    {
        public void OnDrag(PointerEventData eventData)
        {
        }
    }
}
