/*
 * View-side contract for the in-play screen: timer, difficulty, lives, score and high-score
 * display arrays, setters paired with separate Update methods, and show and hide.
 */
namespace LorriTra.FootDuel
{

public interface IMappingScoringFlow
{
    IValueDisplayLogic<float>[] TimerDisplays { get; }
    IValueDisplayLogic<int>[] DifficultyDisplays { get; }
    IValueDisplayLogic<int>[] LiveDisplays { get; }
    IValueDisplayLogic<int>[] ScoreDisplays { get; }
    IValueDisplayLogic<int>[] HighScoreDisplays { get; }

    void SetDistance(float value);
    void UpdateDistanceDisplays();

    void SetHighScore(int value);
    void UpdateHighScoreDisplay();

    void SetIsCurrentScoreTheHighScore(bool value);

    void Hide();
    void Show();
}
}
