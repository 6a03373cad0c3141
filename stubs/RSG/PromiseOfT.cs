// Stand-in for the RSG promise library (generic part): a promise of a value, with the same
// settle-once, chaining and rejection rules as the non-generic Promise.
using System;

namespace RSG
{
    /// <summary>
    /// Generic promises settle once with a value and chain through Then, Catch and Done, all built
    /// on PromiseCore; unlike RSG's IPromise&lt;T&gt;, there is no Progress, Finally, or Then
    /// taking a rejection handler.
    /// </summary>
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

    public class Promise<PromisedT> : PromiseCore<PromisedT>, IPromise<PromisedT>, IPendingPromise<PromisedT>
    {
        public void Resolve(PromisedT value)
        {
            ResolveWith(value);
        }

        // Runs the callback with the value, then resolves the returned promise with the same value.
        public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
        {
            Promise<PromisedT> result = new Promise<PromisedT>();
            ThenInto(result, onResolved);
            return result;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            Promise result = new Promise();
            ChainInto(result, onResolved, result.Follow);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            Promise<ConvertedT> result = new Promise<ConvertedT>();
            ChainInto(result, onResolved, result.Follow);
            return result;
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            Promise<PromisedT> result = new Promise<PromisedT>();
            CatchInto(result, onRejected);
            return result;
        }

        public void Done(Action<PromisedT> onResolved)
        {
            Then(onResolved).Done();
        }

        internal void Follow(IPromise<PromisedT> next)
        {
            next.Then(Resolve).Catch(Reject);
        }
    }
}
