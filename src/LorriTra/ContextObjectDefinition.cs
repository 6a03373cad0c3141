/*
 * Declares disposable logic contracts: one that can be initialized, and a display variant that
 * adds UpdateDisplay.
 */
namespace LorriTra
{
    using System;

    public interface IDisplayLogic : ILogic, IDisposable
    {
        void UpdateDisplay();
    }

    public interface ILogic : IDisposable
    {
        void Initialize();
    }
}
