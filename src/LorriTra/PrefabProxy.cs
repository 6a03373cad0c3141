using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    [ExecuteInEditMode]
    public class PrefabProxy : MonoBehaviour
    {
        /// <summary>
        /// Editor only
        /// </summary>
        public GameObject editor_prefab { get { return m_Prefab; } set { m_Prefab = value; }}
        /// <summary>
        /// Editor only
        /// </summary>
        public void EditorClear()
        {
            // ignore proxy properties !
            var objects = new List<Transform>();
            foreach (Transform child in transform)
            {
                if (!child.name.StartsWith(ProxyPropertyName))
                {
                    objects.Add(child);
                }
            }
            foreach (Transform obj in objects)
            {
                DestroyImmediate(obj.gameObject);
            }
        }
        /// <summary>
        /// Editor only
        /// </summary>
        public void EditorInstantiate()
        {
            m_PrefabInstance = (GameObject)EditorInstantiator(m_Prefab);
            SetupPrefabInstance(m_PrefabInstance);
        }
        
        #if UNITY_EDITOR
        [ContextMenu("Instantiate")]
        void ContextMenuInstantiate()
        {
            EditorClear();
            EditorInstantiate();
        }
        #endif
        
        public bool isLoaded
        {
            get
            {
                return m_IsLoaded;
            }
            private set
            {
                m_IsLoaded = value;
                if (value)
                {
                    onLoaded.Invoke(this);
                }
                foreach(var callback in m_RegisteredActions)
                {
                    callback.Invoke(this);
                }
                m_RegisteredActions.Clear();
            }
        }
        public GameObject prefab { get { return m_Prefab; } }
        public ExposedObject[] exposedObjects { get { return m_ExposedObjects; } }

        //private injection
        public static System.Func<GameObject, UnityEngine.Object> EditorInstantiator = UnityEngine.Object.Instantiate<GameObject>;

        private bool m_IsLoaded;
        private GameObject m_PrefabInstance;

        public void SetPrefab(GameObject prefab, ExposedObject[] exposedObjects = null)
        {
            if (exposedObjects != null)
            {
                m_ExposedObjects = exposedObjects;
            }
            m_Prefab = prefab;
            m_PrefabInstance = GameObject.Instantiate(m_Prefab);
            SetupPrefabInstance(m_PrefabInstance);
        }

        private List<UnityAction<PrefabProxy>> m_RegisteredActions = new List<UnityAction<PrefabProxy>>();
        public void RegisterOnceOnLoaded(UnityAction<PrefabProxy> callback)
        {
            if (isLoaded)
            {
                callback.Invoke(this);
            }
            else
            {
                m_RegisteredActions.Add(callback);
            }
        }

        public T GetExposedComponent<T>(string id = null)
            where T: Component
        {
            if (string.IsNullOrEmpty(id))
            {
                return m_PrefabInstance.GetComponent<T>();
            }

            var exposedObject = m_ExposedObjects.SingleOrDefault(comp => comp.id == id);

            var paths = exposedObject.path.Split('/');

            Transform targetTransform = m_PrefabInstance.transform;
            for (int i = 0; i < paths.Length; ++i)
            {
                targetTransform = targetTransform.Find(paths[i]);
            }
            return targetTransform.GetComponent<T>();
        }

        void Awake()
        {
            foreach (Transform child in transform)
            {
                if (!child.name.StartsWith(ProxyPropertyName))
                {
                    m_PrefabInstance = child.gameObject;
                    isLoaded = true;
                    break;
                }
            }

            if (m_PrefabInstance == null)
            {
                if (Application.isPlaying)
                {
                    if (m_Prefab != null)
                    {
                        m_PrefabInstance = UnityEngine.Object.Instantiate(m_Prefab);
                    }
                }
                else
                {
                    if (m_Prefab != null)
                    {
                        m_PrefabInstance = (GameObject)EditorInstantiator(m_Prefab);
                    }
                }

                if (m_PrefabInstance != null)
                {
                    SetupPrefabInstance(m_PrefabInstance);
                }
            }
        }

        void SetupPrefabInstance(GameObject prefabInstance)
        {
            if (prefabInstance == null)
            {
                Debug.LogError("Invalid prefab instance", this);
                return;
            }
            prefabInstance.transform.SetParent(transform);
            prefabInstance.transform.localPosition = Vector3.zero;
            prefabInstance.transform.localRotation = Quaternion.identity;
            if (prefabInstance.transform is RectTransform)
            {
                RectTransform rectTransform = ((RectTransform)prefabInstance.transform);

                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.anchoredPosition = Vector2.one * 0.5f;
                rectTransform.sizeDelta = Vector2.zero;
            }
            prefabInstance.transform.localScale = Vector3.one;
            prefabInstance.name = m_Prefab.name;
            isLoaded = true;
        }

        #region classes
        [Serializable]
        public class PrefabProxyEvent : UnityEvent<PrefabProxy> {}

        [Serializable]
        public class ExposedObject
        {
            public string id;
            public string path;
        }
        #endregion

        #region internal_serialized
        static readonly string ProxyPropertyName = "ProxyProperty";

        [Header("Prefab")]
        [SerializeField]
        GameObject m_Prefab; 

        [Header("Exposed Components")]
        [SerializeField]
        ExposedObject[] m_ExposedObjects = new ExposedObject[0];
        #endregion

        [Header("Events")]
        public PrefabProxyEvent onLoaded = new PrefabProxyEvent();
    }
}
