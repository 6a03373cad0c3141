/*
 * Named channel that publishes values to subscribed callbacks and exposes the last published
 * value. The untyped interface works with object values and reports their ValueType. The generic
 * interface adds TType overloads and hides LastValue with a typed version.
 */
using System;

namespace LorriTra.MessageBus
{
    /// <summary>
    /// Message Bus Channel
    /// </summary>
    public interface IMessageBusChannel
    {
        object LastValue { get; }
        bool HasLastValue { get; }

        Type ValueType { get; }

        void Publish(object value);
        void Subscribe(Action<object> callback);
        void Unsubscribe(Action<object> callback);
    }

    /// <summary>
    /// Message Bus Channel
    /// </summary>
    public interface IMessageBusChannel<TType>
        :IMessageBusChannel
    {
        /// <summary>
        /// Hides the object-typed LastValue, so callers using the generic interface read a TType
        /// without a cast.
        /// </summary>
        new TType LastValue { get; }

        void Publish(TType value);
        void Subscribe(Action<TType> callback);
        void Unsubscribe(Action<TType> callback);
    }
}
