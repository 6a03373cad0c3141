/*
 * An empty component: it declares no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class DateToRemainingTimeStringEvent : MonoBehaviour
    {
    }
}
