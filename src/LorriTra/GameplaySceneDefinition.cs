/*
 * Gathers stadium, weather, gamemode and time codes, checks them against lookup tables set in the
 * Inspector, and passes the resulting plan to a scene loading service view. StartLoading checks
 * each code and lookup, clears the view's configurations, adds a Loading configuration and then a
 * Composition configuration listing the prefabs to place, and starts the loading view. The proxy
 * forwards each property and method unchanged to the linked GameplaySceneDefinition through Link.
 * The service view reference is resolved again on each OnEnable.
 */
using UnityEngine;

namespace LorriTra
{
    /// <summary>
    /// Holds no state or logic of its own; all behaviour lives in the linked
    /// GameplaySceneDefinition.
    /// </summary>
    public class GameplaySceneDefinitionProxy : ProxyBase<GameplaySceneDefinition>
    {
        public string StadiumCode
        {
            set { Link.StadiumCode = value; }
            get { return Link.StadiumCode; }
        }

        public string WeatherCode
        {
            set { Link.WeatherCode = value; }
            get { return Link.WeatherCode; }
        }

        public string GamemodeCode
        {
            set { Link.GamemodeCode = value; }
            get { return Link.GamemodeCode; }
        }

        public string TimeCode
        {
            set { Link.TimeCode = value; }
            get { return Link.TimeCode; }
        }

        public void StartLoading()
        {
            Link.StartLoading();
        }

        public void UserIsReady()
        {
            Link.UserIsReady();
        }

        public void SetDefault()
        {
            Link.SetDefault();
        }

        public void TriggerValidated()
        {
            Link.TriggerValidated();
        }
    }

    public class GameplaySceneDefinition : MonoBehaviour
    {
        [System.Serializable]
        public class GamePlaySceneDefinitionEvent : UnityEngine.Events.UnityEvent<GameplaySceneDefinition> { }

        /// <summary>
        /// Three lists of code-to-asset entries, each searched in order. The first matching entry
        /// wins and later duplicates are ignored.
        /// </summary>
        [System.Serializable]
        private class NewLevelData
        {
            [System.Serializable]
            private struct SceneDictionary
            {
                public string StadiumCode;
                public string TimeCode;
                public string Scene;
            }

            [System.Serializable]
            private struct WindDictionary
            {
                public string WindCode;
                public GameObject WindPrefab;
            }

            [System.Serializable]
            private struct GamemodeDictionary
            {
                public string GamemodeCode;

                public GameObject FlowPrefab;
                public GameObject LevelGeneratorPrefab;
                public GameObject GameplayPrefab;
                public GameObject[] OtherPrefabs;
            }

            [SerializeField] private System.Collections.Generic.List<SceneDictionary> m_SceneDictionary = new System.Collections.Generic.List<SceneDictionary>();
            [SerializeField] private System.Collections.Generic.List<WindDictionary> m_WindDictionary = new System.Collections.Generic.List<WindDictionary>();
            [SerializeField] private System.Collections.Generic.List<GamemodeDictionary> m_GamemodeDictionary = new System.Collections.Generic.List<GamemodeDictionary>();

            /// <summary>
            /// Matches on both stadium and time. It returns string.Empty when no pair matches,
            /// which StartLoading treats as invalid.
            /// </summary>
            public string GetScene(string stadium, string time)
            {
                foreach (var s in m_SceneDictionary)
                    if (stadium == s.StadiumCode && time == s.TimeCode)
                        return s.Scene;
                return string.Empty;
            }

            public GameObject GetWindFactor(string wind)
            {
                foreach (var s in m_WindDictionary)
                    if (s.WindCode == wind)
                        return s.WindPrefab;
                return null;
            }

            /// <summary>
            /// The result holds the flow prefab at index 0, the level generator at 1, the gameplay
            /// prefab at 2, and OtherPrefabs from index 3 on. For example, two extra prefabs give
            /// an array of length 5.
            /// </summary>
            public GameObject[] GetGamemode(string gamemode)
            {
                foreach (var s in m_GamemodeDictionary)
                    if (s.GamemodeCode == gamemode)
                    {
                        GameObject[] _gamemode = new GameObject[3 + (s.OtherPrefabs != null ? s.OtherPrefabs.Length : 0)];

                        _gamemode[0] = s.FlowPrefab;
                        _gamemode[1] = s.LevelGeneratorPrefab;
                        _gamemode[2] = s.GameplayPrefab;

                        if (s.OtherPrefabs != null)
                            for (int i = 0; i < s.OtherPrefabs.Length; i++)
                                _gamemode[i + 3] = s.OtherPrefabs[i];


                        return _gamemode;
                    }
                // An unknown gamemode gives three nulls rather than null, so callers can index 0
                // to 2 safely; StartLoading's checks on entries 0 and 1 then reject it.
                return new GameObject[3];
            }
        }

        [Header("Properties")]
        [SerializeField] private SceneLoadingServiceView m_SceneLoadingServiceView;
        [SerializeField] private string m_StadiumCode = string.Empty;
        [SerializeField] private string m_WeatherCode = string.Empty;
        [SerializeField] private string m_GamemodeCode = string.Empty;
        /// <summary>
        /// Time starts as Day while the other codes start empty, so StartLoading refuses until
        /// stadium, weather and gamemode are set.
        /// </summary>
        [SerializeField] private string m_TimeCode = "Day";
        /// <summary>
        /// The four default codes are copied into the current codes only by SetDefault.
        /// </summary>
        [SerializeField] private string m_DefaultStadiumCode;
        [SerializeField] private string m_DefaultWeatherCode;
        [SerializeField] private string m_DefaultGamemodeCode;
        [SerializeField] private string m_DefaultTimeCode;

        [SerializeField] private NewLevelData m_NewLevelData = new NewLevelData();

        [Header("Events")]
        public GamePlaySceneDefinitionEvent onDefinitionValidated = new GamePlaySceneDefinitionEvent();

        public string StadiumCode
        {
            set { m_StadiumCode = value; }
            get { return m_StadiumCode; }
        }

        public string WeatherCode
        {
            set { m_WeatherCode = value; }
            get { return m_WeatherCode; }
        }

        public string GamemodeCode
        {
            set { m_GamemodeCode = value; }
            get { return m_GamemodeCode; }
        }

        public string TimeCode
        {
            set { m_TimeCode = value; }
            get { return m_TimeCode; }
        }

        public void StartLoading()
        {
            // Any empty code or failed lookup returns silently with nothing queued. Only the flow
            // prefab and the level generator prefab are required; the gameplay prefab at index 2
            // is not checked.
            if (m_StadiumCode == string.Empty 
                || m_WeatherCode == string.Empty 
                || m_TimeCode == string.Empty 
                || m_GamemodeCode == string.Empty
                || m_NewLevelData.GetScene(m_StadiumCode, m_TimeCode) == string.Empty 
                || m_NewLevelData.GetWindFactor(m_WeatherCode) == null
                || m_NewLevelData.GetGamemode(m_GamemodeCode)[0] == null
                || m_NewLevelData.GetGamemode(m_GamemodeCode)[1] == null)
                return;

            // Erasing comes before GenerateConfiguration adds the loading and composition
            // configurations, and StartLoadingView is reached only after both have been passed to
            // the view.
            m_SceneLoadingServiceView.EraseConfigurations();

            GenerateConfiguration();

            m_SceneLoadingServiceView.StartLoadingView();
        }

        public void UserIsReady()
        {
            m_SceneLoadingServiceView.UserIsReady();
        }

        public void SetDefault()
        {
            // Empty or unset defaults are copied as they are, and a later StartLoading then
            // rejects them.
            StadiumCode = m_DefaultStadiumCode;
            WeatherCode = m_DefaultWeatherCode;
            GamemodeCode = m_DefaultGamemodeCode;
            TimeCode = m_DefaultTimeCode;
        }

        /// <summary>
        /// The only place onDefinitionValidated is raised, with this component as the argument;
        /// StartLoading does not raise it.
        /// </summary>
        public void TriggerValidated()
        {
            onDefinitionValidated.Invoke(this);
        }

        private void OnEnable()
        {
            // Runs on every enable, so the view is resolved before StartLoading or UserIsReady use
            // it.
            PerformInjections();
        }

        private void GenerateConfiguration()
        {
            // The scene is looked up again here; it matches the lookup StartLoading checked, since
            // the codes have not changed in between.
            string _scene = m_NewLevelData.GetScene(m_StadiumCode, m_TimeCode);

            GenerateLoadingConfiguration(_scene);
            GenerateCompositionConfiguration(_scene);

        }

        private void GenerateLoadingConfiguration(string scene)
        {
            // A loading configuration carries only the operation type and the scene name.
            SceneConfigurationWrapper.Configuration c = new SceneConfigurationWrapper.Configuration();

            c.Type = SceneConfigurationWrapper.OperationType.Loading;
            c.LevelName = scene;

            m_SceneLoadingServiceView.Configuration(c);
        }

        private void GenerateCompositionConfiguration(string scene)
        {
            SceneConfigurationWrapper.Configuration c = new SceneConfigurationWrapper.Configuration();

            c.Type = SceneConfigurationWrapper.OperationType.Composition;
            c.LevelName = scene;

            GameObject[] _gamemodePrefab = m_NewLevelData.GetGamemode(m_GamemodeCode);

            // Entries are added in this order: gameplay, wind and level generator under _Gameplay,
            // then flow and any extra prefabs under _Flow.
            SceneConfigurationWrapper.Composition composition;

            composition = new SceneConfigurationWrapper.Composition();
            // Index 2 is not checked in StartLoading, so this entry's prefab can be null.
            composition.Prefab = _gamemodePrefab[2];
            composition.ParentPath = "_Gameplay";
            c.Compositions.Add(composition);

            composition.Prefab = m_NewLevelData.GetWindFactor(m_WeatherCode);
            composition.ParentPath = "_Gameplay";
            c.Compositions.Add(composition);

            composition.Prefab = _gamemodePrefab[1];
            composition.ParentPath = "_Gameplay";
            c.Compositions.Add(composition);

            composition.Prefab = _gamemodePrefab[0];
            composition.ParentPath = "_Flow";
            c.Compositions.Add(composition);

            // Extra prefabs start at index 3, matching GetGamemode's layout; with no OtherPrefabs
            // the loop adds nothing.
            for (int i = 3; i < _gamemodePrefab.Length; i++)
            {
                composition.Prefab = _gamemodePrefab[i];
                composition.ParentPath = "_Flow";
                c.Compositions.Add(composition);
            }
                m_SceneLoadingServiceView.Configuration(c);
        }

        private void GenerateInjectionConfiguration(string scene)
        {
            SceneConfigurationWrapper.Configuration c = new SceneConfigurationWrapper.Configuration();

            c.Type = SceneConfigurationWrapper.OperationType.Injection;
            c.LevelName = scene;

            m_SceneLoadingServiceView.Configuration(c);
        }

        private void PerformInjections()
        {
            // The returned value replaces whatever reference the Inspector assigned, using the
            // current reference and an empty tag as inputs.
            m_SceneLoadingServiceView = Resolver.GetOrResolveFirstByTag(
                m_SceneLoadingServiceView, string.Empty);
        }
    } 
}
