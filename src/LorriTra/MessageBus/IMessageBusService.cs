using System;

namespace LorriTra.MessageBus
{
    /// <summary>
    /// A service providing a channel based message names
    /// </summary>
    public interface IMessageBusService
    {
        /// <summary>
        /// Channels are looked up by name together with the value type.
        /// </summary>
        IMessageBusChannel<TType> GetTypedChannel<TType>(string channelName);
        IMessageBusChannel GetChannel(Type valueType, string channelName);
    }
}
