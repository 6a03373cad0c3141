// Stand-in for the RSG promise library (non-generic part): a promise settles once, runs the
// callbacks waiting on it (or at once when added later), and chains through Then, Catch and Done.
// A rejection skips Then callbacks down the chain; a Catch sees it and passes it on marked as
// handled, so later Then callbacks still do not run; Done reports a rejection no Catch handled.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public interface IRejectable
    {
        void Reject(Exception ex);
    }

    public interface IPendingPromise : IRejectable
    {
        void Resolve();
    }

    public interface IPromise
    {
        PromiseState CurState { get; }
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done();
        void Done(Action onResolved);
    }

    public class Promise : IPromise, IPendingPromise
    {
        private readonly object m_Lock = new object();
        private PromiseState m_State = PromiseState.Pending;
        private Exception m_Error;
        private bool m_ErrorHandled;
        private List<Action> m_ResolveCallbacks = new List<Action>();
        private List<Action<Exception, bool>> m_RejectCallbacks = new List<Action<Exception, bool>>();

        // Raised by Done for a rejection that no Catch handled; with no listener Done rethrows it.
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        public PromiseState CurState
        {
            get { return m_State; }
        }

        public void Resolve()
        {
            List<Action> callbacks;
            lock (m_Lock)
            {
                ThrowIfSettled(m_State);
                m_State = PromiseState.Resolved;
                callbacks = m_ResolveCallbacks;
                m_ResolveCallbacks = null;
                m_RejectCallbacks = null;
            }
            foreach (Action callback in callbacks)
            {
                callback();
            }
        }

        public void Reject(Exception ex)
        {
            RejectWith(ex, false);
        }

        public IPromise Then(Action onResolved)
        {
            Promise result = new Promise();
            Subscribe(() =>
            {
                try
                {
                    onResolved();
                }
                catch (Exception e)
                {
                    result.Reject(e);
                    return;
                }
                result.Resolve();
            }, result.RejectWith);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            Promise result = new Promise();
            Subscribe(() =>
            {
                try
                {
                    Forward(onResolved(), result);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                }
            }, result.RejectWith);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            Promise result = new Promise();
            Subscribe(result.Resolve, (error, handled) =>
            {
                try
                {
                    onRejected(error);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                    return;
                }
                result.RejectWith(error, true);
            });
            return result;
        }

        public void Done()
        {
            Subscribe(() => { }, (error, handled) =>
            {
                if (!handled)
                {
                    ReportUnhandled(error);
                }
            });
        }

        public void Done(Action onResolved)
        {
            Then(onResolved).Done();
        }

        internal void RejectWith(Exception ex, bool handled)
        {
            List<Action<Exception, bool>> callbacks;
            lock (m_Lock)
            {
                ThrowIfSettled(m_State);
                m_State = PromiseState.Rejected;
                m_Error = ex;
                m_ErrorHandled = handled;
                callbacks = m_RejectCallbacks;
                m_ResolveCallbacks = null;
                m_RejectCallbacks = null;
            }
            foreach (Action<Exception, bool> callback in callbacks)
            {
                callback(ex, handled);
            }
        }

        internal void Subscribe(Action onResolved, Action<Exception, bool> onRejected)
        {
            lock (m_Lock)
            {
                if (m_State == PromiseState.Pending)
                {
                    m_ResolveCallbacks.Add(onResolved);
                    m_RejectCallbacks.Add(onRejected);
                    return;
                }
            }
            if (m_State == PromiseState.Resolved)
            {
                onResolved();
            }
            else
            {
                onRejected(m_Error, m_ErrorHandled);
            }
        }

        // Settles the result as the next promise settles, keeping whether its rejection was handled.
        internal static void Forward(IPromise next, Promise result)
        {
            Promise promise = next as Promise;
            if (promise != null)
            {
                promise.Subscribe(result.Resolve, result.RejectWith);
            }
            else
            {
                next.Then(result.Resolve).Catch(result.Reject);
            }
        }

        internal static void ThrowIfSettled(PromiseState state)
        {
            if (state != PromiseState.Pending)
            {
                throw new InvalidOperationException("The promise is already " + state.ToString().ToLowerInvariant() + ".");
            }
        }

        internal static void ReportUnhandled(Exception error)
        {
            EventHandler<ExceptionEventArgs> handler = UnhandledException;
            if (handler != null)
            {
                handler(null, new ExceptionEventArgs(error));
            }
            else
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }
}
