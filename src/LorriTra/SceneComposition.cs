/*
 * Runs a scene operation that places prefab instances under named hierarchy paths, creating any
 * missing path objects first. StartOperation works synchronously: it fires start and
 * before-loading, instantiates each composition, then reports full progress and both activation
 * events in one call. SceneComposition and SceneCompositionObject declare no members.
 */
using System.Collections.Generic;
using System.Linq;
using static LorriTra.TypedUnityEvents;
using UnityEngine;

namespace LorriTra
{
    internal class SceneComposition
    {
    }

    internal class SceneCompositionObject
    {
    }

    internal class SceneCompositionOperation : SceneOperationBase
    {
        public override void StartOperation(SceneConfigurationWrapper.Configuration config)
        {
            onStart.Invoke();
            onBeforeLoading.Invoke();

            foreach (var composition in config.Compositions)
            {
                GameObject parentGameObject = GameObject.Find(composition.ParentPath);
                if (parentGameObject == null)
                {
                    // If it doesn't exist find/create all the "hierarchy" needed
                    List<string> hierarchyList = composition.ParentPath.Split('/').ToList();
                    // A leading slash gives an empty first segment: "/UI/Popups" splits into "",
                    // "UI", "Popups" and is trimmed to UI, Popups.
                    if (hierarchyList[0] == string.Empty)
                        hierarchyList.RemoveAt(0);
                    // parentGameObject is null here, so the first segment is looked up at the
                    // scene root.
                    CreateHierarchy(parentGameObject, hierarchyList);

                    // Search for the parent gameobject again
                    parentGameObject = GameObject.Find(composition.ParentPath);
                }

                GameObject instance = GameObject.Instantiate(composition.Prefab);
                // SetParent without a second argument keeps the instance's world position.
                instance.transform.SetParent(parentGameObject.transform);
            }

            onProgress.Invoke(1);
            onBeforeActivation.Invoke();

            onAfterActivation.Invoke();
        }

        /// <summary>
        /// Consumes path from the front, recursing one level per segment; the caller's list is left
        /// holding only the last segment.
        /// </summary>
        void CreateHierarchy(GameObject parent, List<string> path)
        {
            if (path.Count == 0)
                return;

            // Each segment is searched by name under its parent (or at the scene root), so an
            // existing object at that place in the hierarchy is reused.
            string gameObjectName = path[0];
            Transform existing = parent != null ? parent.transform.Find(gameObjectName) : null;
            GameObject gameObject = parent != null
                ? (existing != null ? existing.gameObject : null)
                : GameObject.Find("/" + gameObjectName);
            if (gameObject == null)
            {
                gameObject = new GameObject(gameObjectName);
            }

            if (parent != null)
                gameObject.transform.SetParent(parent.transform);

            if (path.Count == 1)
                return;

            path.RemoveAt(0);
            CreateHierarchy(gameObject, path);
        }



    }
}
