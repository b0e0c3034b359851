// Stand-in for Unity's social platform API (the platform's games service): nobody is signed in, so sign-in and reports answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Always false in this stub, while Unity's local user reports whether the platform has signed
    /// the player in.
    /// </summary>
    public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        bool underage { get; }
        string userName { get; }
        UserState state { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>A games service with no signed-in user: sign-in and reports call back false on the next frame.</summary>
    internal sealed class OfflinePlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback) => Answer(callback);
        public bool authenticated => false;
        public bool underage => false;
        public string userName => string.Empty;
        public UserState state => UserState.Offline;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => Answer(callback);
        public void ReportScore(long score, string board, Action<bool> callback) => Answer(callback);
        /// <summary>
        /// Does nothing in this stub, while Unity opens the active platform's achievements screen.
        /// </summary>
        public void ShowAchievementsUI() { }

        private static void Answer(Action<bool> callback)
        {
            if (callback != null) PlayerLoop.Post(() => callback(false));
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new OfflinePlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
