using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.Context
{
    /// <summary>
    /// This is an extension to the Context. It handles injections that are specific to Unity; more generaly it handles Unity components.
    /// </summary>
    public static class UnityContextExtensions
    {
        /// <summary>
        /// Injects all components in a game object and all its children that need injection into dependencies and instances they refer to.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="gameObject">Game object.</param>
        /// <param name="debugObject">Debug object.</param>
        public static void InjectUnityGameObject(this IContext context, GameObject gameObject, object debugObject = null)
        {
            // Includes inactive children, so disabled objects are wired up as well.
            Component[] components = gameObject.GetComponentsInChildren<Component>(true);
            InjectUnityComponents(context, debugObject, components);
        }

        public static void InjectUnityComponent(this IContext context, Component component, object debugObject = null)
        {
            InjectUnityComponents(context, debugObject, component);
        }

        private static void InjectUnityComponents(IContext iContext, object debugObject, params Component[] components)
        {
            Context context = iContext as Context;
            // Only the concrete Context supports these passes; other IContext implementations are
            // silently skipped.
            if (context == null) return;

            List<object> contextComponents = new List<object>();
            List<IContextHandler> contextComplete = new List<IContextHandler>();

            //Collect beginning injections
            foreach (var component in components)
            {
                if (component is IContextObjectInjection)
                {
                   var ctxComponent = component as IContextObjectInjection;

                   contextComponents.Add(ctxComponent.Instance);
                   if (ctxComponent.Instance is IContextHandler)
                   {
                       contextComplete.Add((IContextHandler)ctxComponent.Instance);
                   }
                }
            }

            //Inject into instances
            foreach (object contextComponent in contextComponents)
            {
                // Three passes: inject everything first, then call OnAllPropertiesInjected, then
                // OnContextComplete. This way each callback sees its peers already injected.
                // Failed injections are not retried.
                context.InjectInstance(contextComponent, false);
            }

            //Call All Inections Are Done
            foreach (object contextComponent in contextComponents)
            {
                context.CallInjectedOn(contextComponent);
            }

            //Call Context Complete
            foreach (var contextHandler in contextComplete)
            {
                contextHandler.OnContextComplete();
            }
        }
    }
}
