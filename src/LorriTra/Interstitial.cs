using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace LorriTra
{
    /// <summary>
    /// Interstitial component.
    /// </summary>
    [Serializable]
    public abstract class Interstitial : MonoBehaviour
    {
        /// <summary>
        /// Display the interstitial.
        /// </summary>
        public abstract void Show();
        /// <summary>
        /// Load the interstitial.
        /// </summary>
        public abstract void Load();
    }
}
