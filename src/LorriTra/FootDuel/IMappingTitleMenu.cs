/*
 * View-side contract for the title menu: start button, high-score value and whether one exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra.FootDuel
{

public interface IMappingTitleMenu
{
    Button ButtonStart { get; }
    void SetHighScore(int value);

    void UpdateHighScoreDisplay();

    void HasHighScore(bool value);
}
}
