/*
 * Scores stacked blocks during a round. startScoreCalculation starts a coroutine that zeroes the
 * score and keeps a timer since the last block. addScore turns a quick block into a combo with
 * points from the table and a slow one into the default score. endScoreCalculation stops the
 * timer, reports to GPGS and saves a best score. addScore does nothing unless the coroutine is
 * running.
 */
using UnityEngine;

public class ScoreManager : Singleton<ScoreManager>
{
    /// <summary>
    /// One row of the combo table; both bounds are inclusive.
    /// </summary>
    [System.Serializable]
    private struct ComboInfo
    {
        public int minComboRange;
        public int maxComboRange;
        public int comboScore;
    }


    //InGame Fixed
    [SerializeField] private int defaultScore;
    [SerializeField] private float minComboTime;
    [SerializeField] private ComboInfo[] comboInfos;

    //InGame Dynamic
    private int score;
    private int combo;
    private float accumulatedTime;

    //In-House
    private Coroutine calculateScoreCoroutine;

    protected ScoreManager()
    {
    }

    public int CurrentScore
    {
        get { return score; }
    }

    public int CurrentCombo
    {
        get { return combo; }
    }

    public void addScore()
    {
        if (null != calculateScoreCoroutine)
        {
            // With minComboTime 1.0, a block 0.4 seconds after the previous one raises the combo,
            // while one after 1.2 seconds resets it to 0.
            if (accumulatedTime < minComboTime)
            {
                combo++;

                switch (combo)
                {
                    case 4: Singleton<GPGS>.Instance.unlockAchievement(GPGSIDs.achievement_4_combo); break;
                    case 8: Singleton<GPGS>.Instance.unlockAchievement(GPGSIDs.achievement_8_combo); break;
                    case 16: Singleton<GPGS>.Instance.unlockAchievement(GPGSIDs.achievement_16_combo); break;
                    case 32: Singleton<GPGS>.Instance.unlockAchievement(GPGSIDs.achievement_32_combo); break;
                    case 64: Singleton<GPGS>.Instance.unlockAchievement(GPGSIDs.achievement_64_combo); break;
                }

                // The first row whose range holds the combo wins; with no matching row the combo
                // still rises but no points are added.
                for (int i = 0; i < comboInfos.Length; ++i)
                {
                    ComboInfo comboInfo = comboInfos[i];
                    if (comboInfo.minComboRange <= combo && combo <= comboInfo.maxComboRange)
                    {
                        score += comboInfo.comboScore;
                        Singleton<UIManager>.Instance.setBlockCountIncrement(comboInfo.comboScore);

                        Singleton<ParticleManager>.Instance.playPlus1Particle(comboInfo.comboScore);

                        break;
                    }
                }

                Singleton<UIManager>.Instance.setCombo(combo);
            }
            else
            {
                combo = 0;
                score += defaultScore;
                // The shown increment is always 1 here, whatever defaultScore is.
                Singleton<UIManager>.Instance.setBlockCountIncrement(1);
            }

            // Reset after either branch so the next gap is timed from this block.
            accumulatedTime = 0.0f;
            Singleton<UIManager>.Instance.setScore(score);
        }
    }

    public void startScoreCalculation()
    {
        if (null == calculateScoreCoroutine)
        {
            calculateScoreCoroutine = StartCoroutine(calculateScore());
        }
    }

    public bool endScoreCalculation()
    {
        if (null != calculateScoreCoroutine)
        {
            StopCoroutine(calculateScoreCoroutine);
            calculateScoreCoroutine = null;

            //Google Play Games Services
            Singleton<GPGS>.Instance.reportScoreToLeaderboard(score, GPGSIDs.leaderboard_ranking);
            // These achievements are incremented by the combo standing at the end of the round,
            // not by the highest combo reached.
            Singleton<GPGS>.Instance.incrementAchievement(GPGSIDs.achievement_250_combo, combo);
            Singleton<GPGS>.Instance.incrementAchievement(GPGSIDs.achievement_500_combo, combo);
            Singleton<GPGS>.Instance.incrementAchievement(GPGSIDs.achievement_1000_combo, combo);
            Singleton<GPGS>.Instance.incrementAchievement(GPGSIDs.achievement_2000_score, score);
            Singleton<GPGS>.Instance.incrementAchievement(GPGSIDs.achievement_4000_score, score);
            Singleton<GPGS>.Instance.incrementAchievement(GPGSIDs.achievement_8000_score, score);

            // Only a strictly higher score is saved and reported as a new record; a call with no
            // round running returns false.
            if (score > PlayerPrefs.GetInt("Best Score", 0))
            {
                PlayerPrefs.SetInt("Best Score", score);
                PlayerPrefs.Save();
                return true;
            }
        }

        return false;
    }

    private System.Collections.IEnumerator calculateScore()
    {
        score = 0;
        // Starts at minComboTime so the first block of a round never counts as a combo.
        // StartCoroutine runs up to the first yield at once, so the score is zero before
        // startScoreCalculation returns.
        accumulatedTime = minComboTime;
        Singleton<UIManager>.Instance.setScore(score);

        while (true)
        {
            yield return null;
            // Uses scaled delta time, so the timer does not advance while the game is paused.
            accumulatedTime += Time.deltaTime;
        }
    }
}
