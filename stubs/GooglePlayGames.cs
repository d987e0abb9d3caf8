// Stand-in for the Google Play Games plug-in (GooglePlayGames): no server is reached. It signs a
// local player in, keeps each achievement's progress and steps and each board's best score, answers
// false before sign-in and logs each call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private readonly Dictionary<string, int> steps = new Dictionary<string, int>();
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private bool signedIn;

        public static PlayGamesPlatform Instance { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            Instance = Instance ?? new PlayGamesPlatform();
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds at once in this stub, unlike the real plug-in, whose sign-in
            // goes through Google Play services and can fail.
            signedIn = true;
            answer("signed in", callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                this.progress[achievementID] = Math.Max(progress, this.progress.GetValueOrDefault(achievementID));
            }

            answer("achievement " + achievementID + " progress " + this.progress.GetValueOrDefault(achievementID), callback);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (signedIn)
            {
                this.steps[achievementID] = steps + this.steps.GetValueOrDefault(achievementID);
            }

            answer("achievement " + achievementID + " +" + steps + " steps, " + this.steps.GetValueOrDefault(achievementID) + " in all", callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                bestScores[board] = Math.Max(score, bestScores.GetValueOrDefault(board, long.MinValue));
            }

            answer("leaderboard " + board + " score " + score + ", best " + bestScores.GetValueOrDefault(board), callback);
        }

        private void answer(string message, Action<bool> callback)
        {
            Debug.Log("Play Games: " + message + (signedIn ? string.Empty : " (refused: not signed in)"));
            callback(signedIn);
        }
    }
}
