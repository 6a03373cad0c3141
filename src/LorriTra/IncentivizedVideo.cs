/*
 * Abstract contract for a rewarded video ad: check availability, show or discard it, and listen on
 * one of four events for the outcome.
 */
using UnityEngine;
using UnityEngine.Events;
namespace LorriTra
{
    public abstract class IncentivizedVideo : MonoBehaviour
    {
        public abstract bool IsAvailable();
        public abstract void Show();
        public abstract void Discard();
        public abstract UnityEvent onResultComplete { get; }
        public abstract UnityEvent onResultIncomplete { get; }
        public abstract UnityEvent onShowFailed { get; }
        public abstract UnityEvent onDiscarded { get; }
    }
}
