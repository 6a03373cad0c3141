// Stand-in for the DeltaDNA analytics SDK (DDNA, GameEvent): there is no analytics server here, so
// each recorded event is written as one line to the log and kept in a list.
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    public class GameEvent
    {
        private readonly string m_Name;
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public GameEvent(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public IDictionary<string, object> Parameters
        {
            get { return m_Parameters; }
        }

        // Sets the parameter (a later value for the same key replaces the earlier one).
        public GameEvent AddParam(string key, object value)
        {
            m_Parameters[key] = value;
            return this;
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> parameter in m_Parameters)
            {
                parts.Add(parameter.Key + "=" + (parameter.Value == null ? "null" : parameter.Value.ToString()));
            }
            return m_Name + " {" + string.Join(", ", parts) + "}";
        }
    }

    public class DDNA
    {
        private static readonly DDNA s_Instance = new DDNA();

        private readonly List<GameEvent> m_RecordedEvents = new List<GameEvent>();
        private bool m_HasStarted;

        public static DDNA Instance
        {
            get { return s_Instance; }
        }

        public bool HasStarted
        {
            get { return m_HasStarted; }
        }

        public IList<GameEvent> RecordedEvents
        {
            get { return m_RecordedEvents.AsReadOnly(); }
        }

        // Nothing in the game starts the SDK; the host or a test does.
        public void StartSDK()
        {
            m_HasStarted = true;
            Debug.Log("DeltaDNA: SDK started");
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            if (!m_HasStarted)
            {
                Debug.LogWarning("DeltaDNA: SDK not started, event " + gameEvent.Name + " dropped");
                return;
            }
            m_RecordedEvents.Add(gameEvent);
            Debug.Log("DeltaDNA event: " + gameEvent);
        }
    }
}
