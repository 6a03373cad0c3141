/*
 * Extension that keeps a single live instance of a component type. If more than one exists, it
 * destroys the caller's object and climbs the hierarchy destroying each parent left childless,
 * returning false. Otherwise it marks the object and its root to survive scene loads and returns
 * true.
 */
using UnityEngine;

namespace LorriTra
{
    public static class SingletonUtilities
    {
        public static bool EnforceSingleInstance<TComponent>(this TComponent component) 
            where TComponent : Component
        {
            var components = Object.FindObjectsOfType<TComponent>();
            if (components.Length > 1)
            {
                var current = component.transform;
                do
                {
                    var next = current.parent;
                    // Detaching now lowers the parent's childCount at once, while Destroy takes
                    // effect later, so the loop test sees an emptied parent.
                    current.parent = null;
                    Object.Destroy(current.gameObject);

                    current = next;
                }
                while (current != null && current.childCount == 0);
                return false;
            }

            Object.DontDestroyOnLoad(component.gameObject);
            // DontDestroyOnLoad applies to root objects, so the root is marked to keep the whole
            // hierarchy.
            Object.DontDestroyOnLoad(component.transform.root.gameObject);
            return true;
        }
    }
}
