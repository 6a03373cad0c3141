using RSG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Audio;
using LorriTra;

namespace LorriTra._Audio.Internal
{
    /// <summary>
    /// A Unity specific ref to 
    /// this is neccassary to put Unity Object indipentant of static access to a component
    /// </summary>
    public class UnityAudioAPI : MonoBehaviour
    {
        // funcs playable from outside
        public void PlayMusic(string musicID)
        {
            Audio.PlayMusic(musicID);
        }

        public void PlaySound(string sfxID)
        {
            Audio.PlaySound(sfxID);
        }  
    }

}
