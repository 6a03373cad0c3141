// Stand-in for the RSG promise library (generic part): a promise of a value, with the same
// settle-once, chaining and rejection rules as the non-generic Promise.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPendingPromise<PromisedT> : IRejectable
    {
        void Resolve(PromisedT value);
    }

    public interface IPromise<PromisedT>
    {
        PromiseState CurState { get; }
        IPromise<PromisedT> Then(Action<PromisedT> onResolved);
        IPromise Then(Func<PromisedT, IPromise> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);
        IPromise<PromisedT> Catch(Action<Exception> onRejected);
        void Done();
        void Done(Action<PromisedT> onResolved);
    }

    public class Promise<PromisedT> : IPromise<PromisedT>, IPendingPromise<PromisedT>
    {
        private readonly object m_Lock = new object();
        private PromiseState m_State = PromiseState.Pending;
        private PromisedT m_Value;
        private Exception m_Error;
        private bool m_ErrorHandled;
        private List<Action<PromisedT>> m_ResolveCallbacks = new List<Action<PromisedT>>();
        private List<Action<Exception, bool>> m_RejectCallbacks = new List<Action<Exception, bool>>();

        public PromiseState CurState
        {
            get { return m_State; }
        }

        public void Resolve(PromisedT value)
        {
            List<Action<PromisedT>> callbacks;
            lock (m_Lock)
            {
                Promise.ThrowIfSettled(m_State);
                m_State = PromiseState.Resolved;
                m_Value = value;
                callbacks = m_ResolveCallbacks;
                m_ResolveCallbacks = null;
                m_RejectCallbacks = null;
            }
            foreach (Action<PromisedT> callback in callbacks)
            {
                callback(value);
            }
        }

        public void Reject(Exception ex)
        {
            RejectWith(ex, false);
        }

        // Runs the callback with the value, then resolves the returned promise with the same value.
        public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
        {
            Promise<PromisedT> result = new Promise<PromisedT>();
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
                result.Resolve(value);
            }, result.RejectWith);
            return result;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            Promise result = new Promise();
            Subscribe(value =>
            {
                try
                {
                    Promise.Forward(onResolved(value), result);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                }
            }, result.RejectWith);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            Promise<ConvertedT> result = new Promise<ConvertedT>();
            Subscribe(value =>
            {
                try
                {
                    IPromise<ConvertedT> next = onResolved(value);
                    Promise<ConvertedT> promise = next as Promise<ConvertedT>;
                    if (promise != null)
                    {
                        promise.Subscribe(result.Resolve, result.RejectWith);
                    }
                    else
                    {
                        next.Then(result.Resolve).Catch(result.Reject);
                    }
                }
                catch (Exception e)
                {
                    result.Reject(e);
                }
            }, result.RejectWith);
            return result;
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            Promise<PromisedT> result = new Promise<PromisedT>();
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
            Subscribe(value => { }, (error, handled) =>
            {
                if (!handled)
                {
                    Promise.ReportUnhandled(error);
                }
            });
        }

        public void Done(Action<PromisedT> onResolved)
        {
            Then(onResolved).Done();
        }

        internal void RejectWith(Exception ex, bool handled)
        {
            List<Action<Exception, bool>> callbacks;
            lock (m_Lock)
            {
                Promise.ThrowIfSettled(m_State);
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

        internal void Subscribe(Action<PromisedT> onResolved, Action<Exception, bool> onRejected)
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
                onResolved(m_Value);
            }
            else
            {
                onRejected(m_Error, m_ErrorHandled);
            }
        }
    }
}
