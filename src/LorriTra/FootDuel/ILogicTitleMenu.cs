using System;

namespace LorriTra.FootDuel
{

/// <summary>
/// Title menu logic, initialized by its view and released through Dispose.
/// </summary>
public interface ILogicTitleMenu : ILogic, IDisposable
{
}
}
