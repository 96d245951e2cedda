// Stand-in for Unity's Social API, the sign-in service: signing in answers yes, reports are recorded and answered yes,
// the achievements and leaderboards pages print what was reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            callback(true);
        }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            callback(true);
        }
        /// <summary>
        /// This stub prints the reported achievement names, where Unity opens the platform's
        /// achievements view.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            Console.WriteLine("[achievements] " + (achievements.Count == 0 ? "none yet" : string.Join(", ", achievements.Keys)));
        }
        public static void ShowLeaderboardUI()
        {
            var rows = new List<string>();
            foreach (var s in scores) rows.Add(s.Key + " " + s.Value);
            Console.WriteLine("[leaderboards] " + (rows.Count == 0 ? "none yet" : string.Join(", ", rows)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Unity loads the scene at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Host.RequestScene(sceneBuildIndex);
    }
}
