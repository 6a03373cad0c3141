using System;
using System.IO;
using System.Reflection;
using LorriTra;
using LorriTra.Context;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's world is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts on a fresh world whose data folder is its own. The game's contexts and its
    /// scheduler service are static and outlive a world: the default context is emptied, and what an
    /// earlier test left queued in the scheduler is dropped.
    /// </summary>
    public abstract class TestWorld
    {
        protected TestWorld()
        {
            NewWorld(Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N")));
        }

        // A fresh world on the given data folder; a restart passes the folder it had.
        protected static void NewWorld(string dataFolder)
        {
            Host.Reset();
            Host.EchoLogsToConsole = false;
            Host.DataFolder = dataFolder;
            ContextService.ReleaseContext(ContextService.Default);
            object scheduler = typeof(UnitySchedulerServiceView).GetField("s_Service", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (string queue in new[] { "m_NextUpdateOnMainThreadQueue", "m_DelayedCallbacks" })
            {
                ((System.Collections.IList)typeof(SchedulerService).GetField(queue, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scheduler)).Clear();
            }
        }

        // A value of a serialized nested type, as the inspector fills it.
        protected static object Entry(Type owner, string nested, params (string name, object value)[] fields)
        {
            return Host.Make(owner.GetNestedType(nested, BindingFlags.Public | BindingFlags.NonPublic), fields);
        }

        // Loads a scene that the given code builds, as a scene file holds it.
        protected static void LoadScene(string name, Action build)
        {
            Host.RegisterScene(name, build);
            SceneManager.LoadScene(name);
        }

        // The ContextServiceView that builds the "Default" context from the given scene objects, as a scene's does.
        protected static ContextServiceView ContextOver(params GameObject[] instances)
        {
            GameObject contextObject = new GameObject("Context");
            contextObject.SetActive(false);
            object definition = Entry(typeof(ContextServiceView), "_ContextBuildDefinition", ("contextName", ContextService.DefaultName), ("instances", instances));
            ContextServiceView view = Host.Configure(contextObject.AddComponent<ContextServiceView>(), ("m_Definitions", new[] { definition }));
            contextObject.SetActive(true);
            return view;
        }
    }
}
