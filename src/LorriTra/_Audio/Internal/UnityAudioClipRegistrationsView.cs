using System;
using System.Collections.Generic;
using LorriTra.Context;
using UnityEngine;
using UnityEngine.Audio;

namespace LorriTra._Audio.Internal
{
    /// <summary>
    /// A Unity specific context injection view implementation for the UnityAudioClipRegistrations. This class makes the UnityAudioClipRegistrations visible and editable within th Unity editor while it's instance is given to the context.
    /// </summary>
    public class UnityAudioClipRegistrationsView : ContextInjectionBase<UnityAudioClipRegistrations>, ISerializationCallbackReceiver //This is how we serialize a Dictionary. For more infos, see e.g. http://answers.unity3d.com/questions/460727/how-to-serialize-dictionaries-with-unity.html
    {
        [Header("Clips")]
        [SerializeField]
        _Clips[] m_Clips = new _Clips[0];

        /// <summary>
        /// Rebuilds the runtime dictionary from the serialized array. A repeated id keeps the last
        /// clip. A null id would throw on dictionary insertion.
        /// </summary>
        public void OnAfterDeserialize()
        {
            m_Instance.Clips = m_Instance.Clips ?? new Dictionary<string, AudioClip>();
            // Clearing first stops clips removed in the inspector from lingering after a
            // re-deserialize.
            m_Instance.Clips.Clear();

            if(m_Clips != null)
            {
                for(int i = 0; i < m_Clips.Length; i++)
                {
                    m_Instance.Clips[m_Clips[i].id] = m_Clips[i].clip;
                }
            }
        }

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Unregisters the clips so the audio service does not keep ids from a destroyed view.
        /// </summary>
        void OnDestroy()
        {
            m_Instance.Dispose();
        }

        [Serializable]
        private struct _Clips
        {
            public string id;
            public AudioClip clip;
        }
    }
}
