using UnityEngine;

namespace LorriTra
{
    public class UnityApplication : IApplication
    {
        public void Quit()
        {
            #if UNITY_EDITOR

                UnityEditor.EditorApplication.isPlaying = false;

            #else

            Application.Quit();

            #endif
        }
    }
}
