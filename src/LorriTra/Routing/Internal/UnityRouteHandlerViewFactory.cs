/*
 * Creates and removes route views as prefab clones. Instantiate clones the prefab, takes the view
 * from an IHasRouteHandlerView component, parents and stretches the clone, then runs context
 * injection on it. Destroy later finds the clone again through the view's Owner.
 */
using UnityEngine;
using LorriTra.Context;
using LorriTra.Routing.Unity;

namespace LorriTra.Routing.Internal
{
	public class UnityRouteHandlerViewFactory : LorriTra.IFactory<Routing.IRouteHandlerView>
    {
        public Component Prefab { get; set; }
        public string ParentPath { get; set; }
        public Transform ParentTransform { get; set; }

        public Routing.IRouteHandlerView Instantiate()
        {
            if(Prefab == null)
            {
                return null;
            }

            Component instance = MonoBehaviour.Instantiate(Prefab);
            Routing.IRouteHandlerView viewInstance = null;

            if (instance is Routing.Unity.IHasRouteHandlerView)
            {
                viewInstance = (instance as Routing.Unity.IHasRouteHandlerView).Instance;
                // Owner links the view back to its clone, so Destroy can remove the GameObject.
                viewInstance.Owner = instance;

                // An explicit ParentTransform wins over ParentPath. Only the path lookup passes
                // false, which keeps local values rather than the world position.
                if (ParentTransform != null)
                {
                    instance.transform.SetParent(ParentTransform);
                }
                else if(!string.IsNullOrEmpty(ParentPath))
                {
                    GameObject parentObject = GameObject.Find(ParentPath);
                    if (parentObject != null)
                        instance.transform.SetParent(parentObject.transform, false);
                }

                // A UI clone is stretched to fill its parent: anchors span 0..1 and the size delta
                // is zero.
                RectTransform rt = instance.transform as RectTransform;
                if (rt != null)
                {
                    rt.localScale = Vector3.one;
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.sizeDelta = Vector2.zero;
                    rt.anchoredPosition = Vector2.one * 0.5f;
                }

            }

            // Injection runs on any clone, but only a clone implementing IHasRouteHandlerView
            // yields a non-null result.
            ContextService.Default.InjectUnityGameObject(instance.gameObject);
            return viewInstance;
        }

		public void Destroy (Routing.IRouteHandlerView instance)
		{
			if (instance == null) {
				return;
			}

            Component viewComponent = instance.Owner as Component;
            if(viewComponent != null)
            {
				MonoBehaviour.Destroy(viewComponent.gameObject);
            }
            
        }
    }
}
