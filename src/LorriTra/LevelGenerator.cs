/*
 * Maps a difficulty through an editable curve to a situation template index, announces the new
 * difficulty and index through events, and builds a situation from the child template at that
 * index. SetDifficulty must run before GenerateLevel for the index to reflect a difficulty.
 * GenerateLevel clamps the index to the child templates it finds and records the generated
 * situation's name. The component also exposes its name, its type and itself for context
 * registration.
 */
using UnityEngine;
using UnityEngine.Serialization;
using static LorriTra.TypedUnityEvents;

namespace LorriTra
{
    public class LevelGenerator : MonoBehaviour , IContextObjectDefinition, IContextObjectInjection
	{
        #region Editable Variables

        [SerializeField]
        [Tooltip("(X) Score () -> (Y) Situation Template Index ()")]
        private CurveData   m_DifficultyToSituationIndex = CurveData.Default;
        [SerializeField]    private int         m_CurrentSituationTemplateIndex = 0;
        [SerializeField]    private string      m_ObjectName                    = "Default";

        #endregion

        #region Events

        public IntEvent         onNewDifficulty         = new IntEvent();
        public IntEvent         onNewLevelGeneratorIndex  = new IntEvent();

        #endregion

        #region Private Variables

        private int m_LastDifficulty;
        private int m_LastSituationTemplateIndex;

       public int lastDifficulty
        {
            get {return m_LastDifficulty;}
            set {m_LastDifficulty = value;}
        }
        public int lastSituationTemplateIndex
        {
            get {return m_LastSituationTemplateIndex;}
            set {m_LastSituationTemplateIndex = value;}
        }

        public int currentTemplateIndex
        {
            get {return m_LastSituationTemplateIndex; }
        }

        public string currentSituationName  { get; private set; }

        #endregion

        #region Public Methods

        public string ObjectName
        {
            get { return m_ObjectName; }
        }

        public System.Type RegisteringType
        {
            get { return typeof(LevelGenerator);  }
        }

        public object Instance
        {
            get { return this; }
        }

        public void SetDifficulty( float difficulty )
        {
            // The curve output is shifted down by one and floored, so an output of 3.7 gives index
            // 2. Outputs below 1 give negative indices, which GenerateLevel later clamps to 0.
            m_CurrentSituationTemplateIndex  = Mathf.FloorToInt( m_DifficultyToSituationIndex.Evaluate(difficulty) - 1 );
            m_LastDifficulty                 = Mathf.FloorToInt( difficulty );
            // This event fires before the last index is updated, so listeners reading
            // lastSituationTemplateIndex here still see the previous template.
            onNewDifficulty.Invoke( lastDifficulty );
            // Both branches yield the current index, so afterwards the last index equals the
            // current one.
            m_LastSituationTemplateIndex     = m_LastSituationTemplateIndex != m_CurrentSituationTemplateIndex ? m_CurrentSituationTemplateIndex : m_LastSituationTemplateIndex;
            onNewLevelGeneratorIndex.Invoke( lastSituationTemplateIndex );
        }

        public SituationData GenerateLevel()
        {
            SituationTemplate[] templates = GetComponentsInChildren<SituationTemplate>();
            if ( templates.Length > 0)
            {
                string		    situationName = string.Empty;
                SituationData   result  = templates[ Mathf.Clamp( m_CurrentSituationTemplateIndex, 0, templates.Length - 1 )].GenerateSituation( out situationName );
                currentSituationName        = situationName;

                return result;
            }

            return default(SituationData);
        }

        #endregion
    }
}
