/*
 * Stores app ID and key strings, empty by default, as a Unity asset.
 */
using UnityEngine;

namespace Adtrial
{
    [System.Serializable]
    public class Settings : ScriptableObject
    {
        public string APP_ID = string.Empty;
        public string SECRET_KEY = string.Empty;
    }
}
