// Stand-in for the HeyZap rewarded-video component (the game's backup incentivized video):
// there is no ad network here, so no video is ever available and Show raises onShowFailed.
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    /// <summary>
    /// Events live in serialized fields and are exposed through read-only overrides; Discard only
    /// raises onDiscarded, and IsAvailable answers false in every state.
    /// </summary>
    public class HeyZapIncentivizedVideo : IncentivizedVideo
    {
        [SerializeField]
        private UnityEvent m_OnResultComplete = new UnityEvent();
        [SerializeField]
        private UnityEvent m_OnResultIncomplete = new UnityEvent();
        [SerializeField]
        private UnityEvent m_OnShowFailed = new UnityEvent();
        [SerializeField]
        private UnityEvent m_OnDiscarded = new UnityEvent();

        public override UnityEvent onResultComplete
        {
            get { return m_OnResultComplete; }
        }

        public override UnityEvent onResultIncomplete
        {
            get { return m_OnResultIncomplete; }
        }

        public override UnityEvent onShowFailed
        {
            get { return m_OnShowFailed; }
        }

        public override UnityEvent onDiscarded
        {
            get { return m_OnDiscarded; }
        }

        public override bool IsAvailable()
        {
            return false;
        }

        public override void Show()
        {
            Debug.Log("HeyZapIncentivizedVideo: no ad network, no video to show");
            m_OnShowFailed.Invoke();
        }

        public override void Discard()
        {
            m_OnDiscarded.Invoke();
        }
    }
}
