// Stand-in for Behave's Resources: the runtime's clock, error log and delegate clean-up.
using System;

namespace Behave.Runtime
{
    public static class Resources
    {
        // Seconds since Core.Init.
        public static float Time
        {
            get { return Core.Time; }
        }

        public static void LogError(string message, params object[] args)
        {
            string text = args != null && args.Length > 0 ? string.Format(message, args) : message;
            Console.Error.WriteLine("[Behave] " + text);
        }

        // Removes from the forward every handler that belongs to target (a method of it, or a
        // reflected action-class method of it); other handlers stay.
        public static void ClearDelegate<T>(ref T forward, object target) where T : Delegate
        {
            if (forward == null || target == null)
            {
                return;
            }
            Delegate kept = null;
            foreach (Delegate handler in forward.GetInvocationList())
            {
                ActionForward wrapped = handler.Target as ActionForward;
                object owner = wrapped != null ? wrapped.Target : handler.Target;
                if (!ReferenceEquals(owner, target))
                {
                    kept = Delegate.Combine(kept, handler);
                }
            }
            forward = (T)kept;
        }
    }
}
