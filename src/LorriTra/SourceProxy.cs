using System;
using UnityEngine;

namespace LorriTra
{
    /// <summary>
    /// Serializable way to find a target component: a direct link, a tag or path search, or an
    /// exposed part of a PrefabProxy.
    /// </summary>
    [Serializable]
    public class SourceProxy
    {
        [SerializeField]
        ProxySourceType m_SourceType;

        [SerializeField]
        PrefabProxy m_Proxy;

        [SerializeField]
        UnityEngine.Object m_Link;

        [SerializeField]
        string m_ProxyId = string.Empty;

        [TagField]
        [SerializeField]
        string m_InjectionTag = string.Empty;

        [SerializeField]
        string[] m_InjectionPaths = new string[0];

        /// <summary>
        /// Get the referenced targeted object of type T
        /// If the object has not been found, returns null;
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetImmediateLink<T>()
            where T : Component
        {
            // Once set, the link is reused whatever the source type; the cast throws if it holds
            // another component type.
            if (m_Link != null)
            {
                return (T)m_Link;
            }

            switch (m_SourceType)
            {
                case ProxySourceType.Injection:    // search in whole scene by tag
                {
                    if (!string.IsNullOrEmpty(m_InjectionTag))
                    {
                        // A miss stores null, so the next call searches again.
                        m_Link = Resolver.ResolveFirstByTag<T>(m_InjectionTag);
                    }
                    else
                    {
                        m_Link = UnityEngine.Object.FindObjectOfType<T>();
                    }
                    return (T)m_Link;
                }

                case ProxySourceType.InjectionPath: // search in whole scene by given paths
                {
                    if (m_InjectionPaths != null && m_InjectionPaths.Length > 0)
                    {
                        m_Link = Resolver.GetOrResolveAt<T>(null, m_InjectionPaths);
                    }
                    else
                    {
                        m_Link = UnityEngine.Object.FindObjectOfType<T>();
                    }
                    return (T)m_Link;
                }

                case ProxySourceType.Proxy:               // look within the associated proxy
                {
                    // Proxy sources must go through GetLink, which waits for the prefab to load.
                    return null;
                }

                default: throw new Exception("NotReached");
            }
        }

        /// <summary>
        /// Ask for a targeted object to be provided by linkage callback delegate. 
        /// Even if it's not immediatly provided. When it is, linkage will be called.
        /// linkage takes the parameter activeComponent. It's the referenced object.
        /// </summary>
        /// <param name="linkage"></param>
        public void GetLink<T>(Action<T> linkage)
            where T : Component
        {
            if (m_Link != null)
            {
                linkage((T)m_Link);
            }
            else
            {
                switch (m_SourceType)
                {
                    case ProxySourceType.Proxy:               // look within the associated proxy
                    {
                        // Runs now if the proxy is loaded, otherwise once on load; m_Proxy must be
                        // assigned.
                        m_Proxy.RegisterOnceOnLoaded((prefabProxy) => 
                        {
                            T typedLink = prefabProxy.GetExposedComponent<T>(m_ProxyId);
                            m_Link = typedLink;
                            linkage(typedLink);
                        });
                        break;
                    }

                    case ProxySourceType.Injection:    // search in whole scene by tag
                    {
                        if (!string.IsNullOrEmpty(m_InjectionTag))
                        {
                            m_Link = Resolver.ResolveFirstByTag<T>(m_InjectionTag);
                        }
                        else
                        {
                            m_Link = UnityEngine.Object.FindObjectOfType<T>();
                        }
                        // The linkage is called even with null when nothing was found, so
                        // callbacks that use the item will throw.
                        linkage((T)m_Link);
                        break;
                    }

                    case ProxySourceType.InjectionPath: // search in whole scene by given paths
                    {
                        if (m_InjectionPaths != null && m_InjectionPaths.Length > 0)
                        {
                            m_Link = Resolver.GetOrResolveAt<T>(null, m_InjectionPaths);
                        }
                        else
                        {
                            m_Link = UnityEngine.Object.FindObjectOfType<T>();
                        }
                        linkage((T)m_Link);
                        break;
                    }                    

                    default: throw new Exception("NotReached");
                }
            }
        }
    }
}
