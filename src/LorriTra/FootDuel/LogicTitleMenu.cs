/*
 * Runs the title screen. Initialize hooks the start button and pushes the saved high-score state
 * from GameState into the mapping. Context completion starts the title music, and a start click
 * routes to StartURL while cross-fading to the loading music. Initialize and Dispose must be
 * paired so that the listener added in one is removed in the other.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Text.RegularExpressions;
using LorriTra.Routing;
using LorriTra.Context;
using LorriTra._GameState;

namespace LorriTra.FootDuel
{
public class LogicTitleMenu : ILogicTitleMenu, IContextHandler, ILogic, IDisposable
{

    [Inject]
    private IRouter Router { get; set; }
    /// <summary>
    /// Title music starts with 0 as the second argument, the slot where the start click passes the
    /// cross-fade duration.
    /// </summary>
    public void OnContextComplete()
    {
        Audio.PlayMusic(TitleMusicID, 0);
    }
    public string StartURL { get; set; }
    public Regex RestartURL { get; set; }
    public string TitleMusicID { get; set; }
    public string LoadingMusicID { get; set; }
    public int TitleToLoadingCrossFadeDuration { get; set; }
    public string ButtonSFXID { get; set; }
    public IMappingTitleMenu Mapping { get; set; }

    /// <summary>
    /// With no mapping nothing is wired. The presence flag is always sent, but the score value and
    /// display refresh only go out when a high score exists.
    /// </summary>
    public void Initialize()
    {
        if (Mapping != null)
        {
            if (Mapping.ButtonStart != null)
            {
                Mapping.ButtonStart.onClick.AddListener(ButtonStart_OnClick);
            }
            if (GameState.scores.hasHighScore)
            {
                Mapping.HasHighScore(GameState.scores.hasHighScore);
                Mapping.SetHighScore(GameState.scores.highScore);
                Mapping.UpdateHighScoreDisplay();
            }
            else
            {
                Mapping.HasHighScore(GameState.scores.hasHighScore);
            }
        }
    }
    public void Dispose()
    {
        if (Mapping != null)
        {
            if (Mapping.ButtonStart != null)
            {
                Mapping.ButtonStart.onClick.RemoveListener(ButtonStart_OnClick);
            }
        }
    }
    private void ButtonStart_OnClick()
    {
        Router.GoTo(StartURL);
        Audio.PlayMusic(LoadingMusicID, TitleToLoadingCrossFadeDuration);
        Audio.PlaySound(ButtonSFXID);
    }
}
}
