// Stand-in for the social sign-in SDK (Pritaza.GameSocial, GameSocialController): never signed in.
// Achievement reports and the leaderboard and achievement screens are recorded in Calls, printed,
// and answer failure.
using System;
using System.Collections.Generic;

namespace Pritaza
{
    public static class GameSocial
    {
        public static List<string> Calls = new List<string>();

        public static bool IsAuthenticated()
        {
            return false;
        }

        public static void UpdateAchievementHelper(string achievementId, float progress, Action<bool> done)
        {
            Record("UpdateAchievementHelper " + achievementId + " " + progress);
            done(false);
        }

        public static void ShowLeaderBoard(string leaderboardId)
        {
            Record("ShowLeaderBoard " + leaderboardId);
        }

        public static void ShowAchievements()
        {
            Record("ShowAchievements");
        }

        static void Record(string call)
        {
            Calls.Add(call);
            Console.WriteLine("GameSocial: " + call);
        }
    }

    public static class GameSocialController
    {
        // One board per world.
        public static string[] AllLeaderboard = { "world1", "world2" };
    }
}
