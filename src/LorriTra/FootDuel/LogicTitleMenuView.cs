/*
 * Carries inspector-set title-menu settings into its LogicTitleMenu. After Unity deserializes the
 * component, each serialized field is copied onto the matching Logic property and the mapping is
 * cast to IMappingTitleMenu.
 */
using UnityEngine;
using LorriTra.Context;

namespace LorriTra.FootDuel
{
public class LogicTitleMenuView : LogicViewBase<LogicTitleMenu>, ISerializationCallbackReceiver
{

    [SerializeField]
    [Header("Properties")]
    private string m_StartURL = null;

    [SerializeField]
    [Header("Mapping")]
    private MappingBase m_Mapping = null;

    [SerializeField]
    [Header("Audio")]
    string m_TitleMusicID = null;
    [SerializeField]
    string m_LoadingMusicID = null;
    [SerializeField]
    int    m_TitleToLoadingCrossFadeDuration = 100;
    [SerializeField]
    string m_ButtonSFXID = null;
    public void OnAfterDeserialize()
    {
        this.Logic.StartURL = m_StartURL;
        // A null mapping passes through as null; a mapping that does not implement
        // IMappingTitleMenu makes the cast throw.
        this.Logic.Mapping = (IMappingTitleMenu)m_Mapping;
        this.Logic.TitleMusicID = m_TitleMusicID;
        this.Logic.LoadingMusicID = m_LoadingMusicID;
        this.Logic.TitleToLoadingCrossFadeDuration = m_TitleToLoadingCrossFadeDuration;
        this.Logic.ButtonSFXID = m_ButtonSFXID;
    }

    public void OnBeforeSerialize()
    {
    }
}
}
