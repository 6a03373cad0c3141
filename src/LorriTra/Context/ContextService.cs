using System.Collections.Generic;

namespace LorriTra.Context
{
    /// <summary>
    /// Global registry of named contexts. It is static, so contexts live for the whole domain until
    /// released.
    /// </summary>
    public static class ContextService
    {
        public const string DefaultName = "Default";

        private static Dictionary<string, IContext> s_Contexts = new Dictionary<string, IContext>();

        public static IContext Default { get { return GetContext(DefaultName); } }

        /// <summary>
        /// Creates the context on first request; asking for an unknown name never fails.
        /// </summary>
        public static IContext GetContext(string name)
        {
            if(!s_Contexts.ContainsKey(name))
            {
                Context newContext = new Context(name);
                s_Contexts.Add(name, newContext);
            }

            return s_Contexts[name];
        }

        // Removes a IContext from the service and disposes it.
        // Use this when you no-longer need the context and want its resources to be reusable by the system.
        public static void ReleaseContext(IContext context)
        {
            // Disposes the context even when it was never registered here.
            if(s_Contexts.ContainsKey(context.Name))
            {
                s_Contexts.Remove(context.Name);
            }

            context.Dispose();
        }

        internal static bool HasContext(string name)
        {
            return s_Contexts.ContainsKey(name);
        }

        /// <summary>
        /// Throws on a name that is already taken; check HasContext first.
        /// </summary>
        internal static void AddContext(string name, IContext context)
        {
            s_Contexts.Add(name, context);
        }
    }
}
