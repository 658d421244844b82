// Stand-in for the Google Play Games plug-in (GooglePlayGames). Not the service: Activate() makes it
// the social platform; the leaderboard and achievements it is asked to show are printed; sign-in is
// refused, so no score or progress is reported.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get; } = new RefusedUser();
        public void ShowLeaderboardUI(string leaderboardId) => Player.Print("leaderboard shown: " + leaderboardId);
        public void ShowAchievementsUI() => Player.Print("achievements shown");
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void ReportProgress(string id, double progress, Action<bool> callback) => callback?.Invoke(false);
    }
}
