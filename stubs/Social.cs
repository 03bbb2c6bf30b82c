// Stand-in for the Unity engine: Social (GameCenter) and UnityEngine.SocialPlatforms; sign-in is always refused.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }

        sealed class LocalUser : ILocalUser
        {
            public string userName => "Lerpz";
            public string id => "0";
            public bool authenticated => false;
            public bool underage => false;
            public IUserProfile[] friends => new IUserProfile[0];
            /// <summary>
            /// Always reports failure in this stub; in Unity the callback gets the active
            /// platform's sign-in result.
            /// </summary>
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement { string id { get; } }
    public interface IAchievementDescription { string id { get; } }
}
