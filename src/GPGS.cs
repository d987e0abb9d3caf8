using GooglePlayGames;

/// <summary>
/// Signs the player in to Play Games and reports achievements and leaderboard scores.
/// </summary>
public class GPGS : Singleton<GPGS>
{
    protected GPGS()
    {
    }

    public void initialize()
    {
        PlayGamesPlatform.Activate().Authenticate(success => { });
    }

    public void unlockAchievement(string id)
    {
        PlayGamesPlatform.Instance.ReportProgress(id, 100.0, success => { });
    }

    public void incrementAchievement(string id, int steps)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(id, steps, success => { });
    }

    public void reportScoreToLeaderboard(int score, string id)
    {
        PlayGamesPlatform.Instance.ReportScore(score, id, success => { });
    }
}
