using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's world is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts on a fresh world whose data folder is its own.
    /// </summary>
    public abstract class TestWorld
    {
        protected TestWorld()
        {
            Host.Reset();
            Host.EchoLogsToConsole = false;
            Host.DataFolder = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
        }
    }
}
