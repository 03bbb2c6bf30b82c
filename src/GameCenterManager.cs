/*
 * Wraps Unity's Social API in one component. Start authenticates the local user, stores the result
 * in GameCenterState and, on success, a user description in userInfo. The leaderboard and
 * achievement screens open only for an authenticated user. reportScore keeps a single callback and
 * calls it only when the report succeeds. Awake disables the component, so Start, and with it
 * authentication, runs only once something enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SocialPlatforms;

public class GameCenterManager : MonoBehaviour
{
    private static GameCenterManager _instance;

    public bool GameCenterState;

    public string userInfo;

    private Action _onReportScoreSuccess;
    public static GameCenterManager instance {
        get {
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance != null)
        {
            // A second instance throws.
            throw new UnityException("GameCenterManager is a singleton");
        }
        _instance = this;
        // Start does not run while the component is disabled.
        enabled = false;
    }

    private void Start()
    {
        Social.localUser.Authenticate(HandleAuthenticated);
    }

    private void HandleAuthenticated(bool success)
    {
        // Holds the outcome of the last authentication, including failure.
        GameCenterState = success;
        Debug.Log("*** HandleAuthenticated: success = " + success);

        if (success)
        {
            userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
            Debug.Log(userInfo);
        }
        else {
        }
    }

    //------------------------------------------RANK------------------------------------------

    public void showRankUI() { 
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    //------------------------------------------ACHIEVEMENT------------------------------------------

    public void showAchievementUI(){
        if (Social.localUser.authenticated) { 
            Social.ShowAchievementsUI();
        }
    }

    public void reportScore(int score, string board, Action onReportSuccess) {
        // Only one callback is held, so a second report sent before the first returns replaces it,
        // and the first result then calls the newer callback.
        _onReportScoreSuccess = onReportSuccess;
        Social.ReportScore(score, board, HandleScoreReported);
    }

    public void HandleScoreReported(bool success)
    {
        // A failed report, or one with no callback, does nothing.
        if (success && _onReportScoreSuccess != null) {
            _onReportScoreSuccess();
        }
    }

    /// <summary>
    /// This handler and the ones below only log what they receive.
    /// </summary>
    private void HandleProgressReported(bool success)
    {
        Debug.Log("*** HandleProgressReported: success = " + success);
    }

    private void HandleFriendsLoaded(bool success)
    {
        Debug.Log("*** HandleFriendsLoaded: success = " + success);

        // Reads friends from localUser as they stand when this runs.
        foreach (IUserProfile friend in Social.localUser.friends)
        {
            Debug.Log("* friend = " + friend);
        }
    }

    private void HandleAchievementsLoaded(IAchievement[] achievements)
    {
        Debug.Log("* HandleAchievementsLoaded");

        foreach (IAchievement achievement in achievements)
        {
            Debug.Log("* achievement = " + achievement);
        }
    }

    private void HandleAchievementDescriptionsLoaded(IAchievementDescription[] achievementDescriptions)
    {
        Debug.Log("*** HandleAchievementDescriptionsLoaded");

        foreach (IAchievementDescription achievementDescription in achievementDescriptions)
        {
            Debug.Log("* achievementDescription = " + achievementDescription);
        }
    }
}
