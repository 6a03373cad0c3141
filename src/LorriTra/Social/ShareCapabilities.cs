/*
 * Flags for share features, each on its own bit from 1 up to 32, so they can be combined; for
 * example ComposeSMS | ComposeEmail is 2 | 8 = 10.
 */
using System;

namespace LorriTra.Social
{
    [Flags]
    public enum ShareCapabilities
    {
        None = 1 << 0,
        ComposeSMS = 1 << 1,
        ComposeMMS = 1 << 2,
        ComposeEmail = 1 << 3,
        ComposeFacebookShare = 1 << 4,
        ComposeTwitterShare = 1 << 5,
    }
}
