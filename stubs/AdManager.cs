// Stand-in for the ad, leaderboard and social services (not their code): each call logs what it was asked.
// No ad can be shown here, so the reward video calls back with false at once.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    public enum PageType { Menu, InGame, LF, PreLF, LC }

    void Awake()
    {
        instance = this;
    }

    static void Asked(string what) => Debug.Log("AdManager: " + what);

    public void RunActions(PageType page, int count) => Asked("RunActions " + page + " " + count);
    public void ShowLCMoreGames() => Asked("ShowLCMoreGames");
    public void HideLCMoreGames() => Asked("HideLCMoreGames");
    public void SubmitScore(int score) => Asked("SubmitScore " + score);
    public void ShowLeaderBoards() => Asked("ShowLeaderBoards");
    public void ShowAchievements() => Asked("ShowAchievements");
    public void FacebookShare(int index) => Asked("FacebookShare " + index);
    public void TwitterFollow(int index) => Asked("TwitterFollow " + index);
    public void InstagramFollow(int index) => Asked("InstagramFollow " + index);

    public void ShowRewardVideoWithCallback(Action<bool> callback)
    {
        Asked("no reward video can be shown here");
        callback(false);
    }
}
