/*
 * Disposes each item of a sequence in enumeration order; a Dispose that throws stops the remaining
 * items.
 */
using System;
using System.Collections.Generic;

public static class IDisposableExtensions
{
    public static void Dispose(this IEnumerable<IDisposable> disposables)
    {
        foreach (var disposable in disposables)
        {
            disposable.Dispose();
        }
    }
}
