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

    // What both promises share: the outcome is set once under a lock, then the callbacks that waited
    // run; one added later runs at once. The non-generic Promise carries an unused object value.
    public abstract class PromiseCore<TValue>
    {
        private readonly object m_Lock = new object();
        private PromiseState m_State = PromiseState.Pending;
        private TValue m_Value;
        private Exception m_Error;
        private bool m_ErrorHandled;
        private List<(Action<TValue>, Action<Exception, bool>)> m_Callbacks = new List<(Action<TValue>, Action<Exception, bool>)>();

        internal PromiseCore()
        {
        }

        public PromiseState CurState
        {
            get { return m_State; }
        }

        public void Reject(Exception ex)
        {
            RejectWith(ex, false);
        }

        public void Done()
        {
            Subscribe(value => { }, (error, handled) =>
            {
                if (!handled)
                {
                    Promise.ReportUnhandled(error);
                }
            });
        }

        internal void ResolveWith(TValue value)
        {
            Settle(PromiseState.Resolved, value, null, false);
        }

        internal void RejectWith(Exception ex, bool handled)
        {
            Settle(PromiseState.Rejected, default(TValue), ex, handled);
        }

        internal void Subscribe(Action<TValue> onResolved, Action<Exception, bool> onRejected)
        {
            lock (m_Lock)
            {
                if (m_State == PromiseState.Pending)
                {
                    m_Callbacks.Add((onResolved, onRejected));
                    return;
                }
            }
            Run(onResolved, onRejected);
        }

        // Runs onResolved with the value, then resolves result with the same value.
        internal void ThenInto(PromiseCore<TValue> result, Action<TValue> onResolved)
        {
            Subscribe(value =>
            {
                try
                {
                    onResolved(value);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                    return;
                }
                result.ResolveWith(value);
            }, result.RejectWith);
        }

        // Runs onResolved with the value and settles result as the promise it returns settles, keeping
        // whether its rejection was handled; a promise of another make is handed to follow.
        internal void ChainInto<TNext, TNextPromise>(PromiseCore<TNext> result, Func<TValue, TNextPromise> onResolved, Action<TNextPromise> follow)
            where TNextPromise : class
        {
            Subscribe(value =>
            {
                try
                {
                    TNextPromise next = onResolved(value);
                    PromiseCore<TNext> promise = next as PromiseCore<TNext>;
                    if (promise != null)
                    {
                        promise.Subscribe(result.ResolveWith, result.RejectWith);
                    }
                    else
                    {
                        follow(next);
                    }
                }
                catch (Exception e)
                {
                    result.Reject(e);
                }
            }, result.RejectWith);
        }

        // Runs onRejected on a rejection and passes it on to result marked handled; a value passes straight on.
        internal void CatchInto(PromiseCore<TValue> result, Action<Exception> onRejected)
        {
            Subscribe(result.ResolveWith, (error, handled) =>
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
        }

        private void Settle(PromiseState state, TValue value, Exception error, bool handled)
        {
            List<(Action<TValue>, Action<Exception, bool>)> callbacks;
            lock (m_Lock)
            {
                if (m_State != PromiseState.Pending)
                {
                    throw new InvalidOperationException("The promise is already " + m_State.ToString().ToLowerInvariant() + ".");
                }
                m_State = state;
                m_Value = value;
                m_Error = error;
                m_ErrorHandled = handled;
                callbacks = m_Callbacks;
                m_Callbacks = null;
            }
            foreach ((Action<TValue> onResolved, Action<Exception, bool> onRejected) in callbacks)
            {
                Run(onResolved, onRejected);
            }
        }

        private void Run(Action<TValue> onResolved, Action<Exception, bool> onRejected)
        {
            if (m_State == PromiseState.Resolved)
            {
                onResolved(m_Value);
            }
            else
            {
                onRejected(m_Error, m_ErrorHandled);
            }
        }
    }

    public class Promise : PromiseCore<object>, IPromise, IPendingPromise
    {
        // Raised by Done for a rejection that no Catch handled; with no listener Done rethrows it.
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        public void Resolve()
        {
            ResolveWith(null);
        }

        public IPromise Then(Action onResolved)
        {
            Promise result = new Promise();
            ThenInto(result, value => onResolved());
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            Promise result = new Promise();
            ChainInto(result, value => onResolved(), result.Follow);
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            Promise result = new Promise();
            CatchInto(result, onRejected);
            return result;
        }

        public void Done(Action onResolved)
        {
            Then(onResolved).Done();
        }

        internal void Follow(IPromise next)
        {
            next.Then(Resolve).Catch(Reject);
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
