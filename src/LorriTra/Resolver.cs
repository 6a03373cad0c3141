/*
 * Finds scene components by path, tag, type or predicate and memoizes results in one static
 * dictionary shared by all methods. Keys are plain int sums of hash codes of a method-name string,
 * the component type and the search arguments. Before reuse, a cached entry is checked for null,
 * which also catches destroyed Unity objects, and mostly for type, since a different query can
 * land on the same summed key. A failed check falls through to a fresh search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorriTra
{
    public static class Resolver
    {
        /// <summary>
        /// Entries are never removed here and can outlive their scene objects, which is why every
        /// lookup re-tests for null.
        /// </summary>
        static Dictionary<int, Component> s_Cache = new Dictionary<int, Component>();

        public static TComponent GetOrResolveAt<TComponent>(TComponent value, params string[] paths)
            where TComponent : Component
        {
            if (value != null) //if already set
            {
                return value;
            }

            // For paths {"A", "B"} the key is hash("GetOrResolveAt") + hash(TComponent) +
            // hash("A") + hash("B"); int addition wraps silently on overflow in unchecked code.
            int cacheKey = "GetOrResolveAt".GetHashCode() + typeof(TComponent).GetHashCode();
            for (int i = 0; i < paths.Length; ++i)
            {
                cacheKey += paths[i].GetHashCode();
            }
            if (s_Cache.ContainsKey(cacheKey) && s_Cache[cacheKey] != null && s_Cache[cacheKey] is TComponent)
            {
                return (TComponent)s_Cache[cacheKey];
            }

            // search by given paths (fixed locations maybe because of ui object)
            foreach (string path in paths)
            {
                // find by path
                GameObject gameObject = UnityEngine.GameObject.Find(path);
                // The first path whose object carries the component wins and is cached; later
                // paths are not tried.
                if (gameObject != null)
                {
                    TComponent typedValue = gameObject.GetComponent<TComponent>();
                    if (typedValue != null)
                    {
                        s_Cache[cacheKey] = typedValue;
                        return typedValue;
                    }
                }
            }

            // try to find by type
            TComponent value_final = UnityEngine.Object.FindObjectOfType<TComponent>();
            // Only a found component is cached, so a miss repeats the full search on the next
            // call.
            if (value_final != null)
            {
                s_Cache[cacheKey] = value_final;
            }

            return value_final;
        }

        public static TComponent ResolveByFilter<TComponent>(TComponent existing, Func<TComponent, bool> filter)
            where TComponent : Component
        {
            int cacheKey = "ResolveByFilter".GetHashCode() + typeof(TComponent).GetHashCode() + filter.GetHashCode();
            // The cache is read before existing is checked, so a cached result takes precedence
            // over the passed-in component.
            if (s_Cache.ContainsKey(cacheKey) && s_Cache[cacheKey] != null && s_Cache[cacheKey] is TComponent)
            {
                return (TComponent)s_Cache[cacheKey];
            }

            if (existing != null)
            {
                return existing;
            }

            TComponent[] objects = UnityEngine.Object.FindObjectsOfType<TComponent>();
            // FirstOrDefault gives null when nothing matches, so a filter with no match returns
            // null.
            TComponent result = objects.FirstOrDefault(filter);

            // Null is stored as well, but the non-null test on lookup makes it act as a miss next
            // time.
            s_Cache[cacheKey] = result;
            return result;
        }

        /// <summary>
        /// An iterator: the tag search runs when the result is enumerated, runs again on each new
        /// enumeration, and is never cached.
        /// </summary>
        public static IEnumerable<TComponent> ResolveByTag<TComponent>(string tag)
            where TComponent : Component
        {
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
            foreach (GameObject go in gameObjects)
            {
                TComponent comp = go.GetComponent<TComponent>();
                if (comp != null && !comp.Equals(null)) // it might exits but destroyed
                {
                    yield return comp;
                }
            }
        }

        public static TComponent ResolveFirstByTag<TComponent>(string tag)
            where TComponent : Component
        {
            int cacheKey = "ResolveFirstByTag".GetHashCode() + typeof(TComponent).GetHashCode() + tag.GetHashCode();
            if (s_Cache.ContainsKey(cacheKey) && s_Cache[cacheKey] != null && s_Cache[cacheKey] is TComponent)
            {
                return (TComponent)s_Cache[cacheKey];
            }

            // Scans tagged objects in the order FindGameObjectsWithTag returns them and takes the
            // first that carries the component.
            TComponent result = GameObject.FindGameObjectsWithTag(tag)
                .Select(go => go.GetComponent<TComponent>())
                .FirstOrDefault(comp => comp != null);
            
            s_Cache[cacheKey] = result;
            return result;
        }

        public static Component ResolveFirstByTag(string tag, Type componentType)
        {
            // Built the same way as the generic overload's key, so when componentType equals T
            // both overloads share one entry, which the IsAssignableFrom test accepts.
            int cacheKey = "ResolveFirstByTag".GetHashCode() + componentType.GetHashCode() + tag.GetHashCode();
            if (s_Cache.ContainsKey(cacheKey) && s_Cache[cacheKey] != null && componentType.IsAssignableFrom(s_Cache[cacheKey].GetType()))
            {
                return s_Cache[cacheKey];
            }

            // FindGameObjectWithTag returns null when no object has the tag, and then the result is
            // null.
            GameObject tagged = GameObject.FindGameObjectWithTag(tag);
            // Only the single object FindGameObjectWithTag returns is checked, whereas the generic
            // overload scans every tagged object for one carrying the component.
            Component result = tagged != null ? tagged.GetComponent(componentType) : null;
            s_Cache[cacheKey] = result;
            return result;
        }

        public static TComponent GetOrResolveFirstByTag<TComponent>(TComponent value, string resolveTag = "")
            where TComponent : Component
        {
            if (value == null || value.Equals(null))
            {
                int cacheKey = "GetOrResolveFirstByTag".GetHashCode() + typeof(TComponent).GetHashCode() + resolveTag.GetHashCode();
                if (s_Cache.ContainsKey(cacheKey) && s_Cache[cacheKey] != null && s_Cache[cacheKey] is TComponent)
                {
                    return (TComponent)s_Cache[cacheKey];
                }

                // An empty tag means a search by type alone.
                if (string.IsNullOrEmpty(resolveTag))
                {
                    TComponent result = UnityEngine.Object.FindObjectOfType<TComponent>();
                    if (result != null)
                    {
                        s_Cache[cacheKey] = result;
                    }
                    return result;
                }
                
                // ResolveFirstByTag caches under its own key too, so a hit here fills two entries.
                TComponent result2 = ResolveFirstByTag<TComponent>(resolveTag);
                if (result2 != null)
                {
                    s_Cache[cacheKey] = result2;
                }
                return result2;
            }
            return value;
        }

        public static Component GetOrResolveFirstByTag(Component value, string resolveTag, Type componentType)
        {
            if (value == null || value.Equals(null))
            {
                // This key has no method-name part; a null or destroyed cached entry falls through
                // to a fresh search.
                int cacheKey = componentType.GetHashCode() + resolveTag.GetHashCode();
                if (s_Cache.ContainsKey(cacheKey) && s_Cache[cacheKey] != null)
                {
                    return s_Cache[cacheKey];
                }

                if (string.IsNullOrEmpty(resolveTag))
                {
                    Component result = (Component)UnityEngine.Object.FindObjectOfType(componentType);
                    if (result != null)
                    {
                        s_Cache[cacheKey] = result;
                    }
                    return result;
                }
                else
                {
                    // A found component ends up cached under this key and under
                    // ResolveFirstByTag's key.
                    Component result2 = ResolveFirstByTag(resolveTag, componentType);
                    if (result2 != null)
                    {
                        s_Cache[cacheKey] = result2;
                    }
                    return result2;
                }
            }
            return value;
        }
    }
}
