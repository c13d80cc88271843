/*
 * Drives the challenge screens through text commands and checks three kinds of challenge
 * (surviving a timer, reaching a score and collecting shapes of one colour) along with locking.
 * Each completing test opens a challenge and plays until the stored counter passes that
 * challenge's number. AssertRewarded then checks the payment, the unlocked next button and the
 * return to the list.
 */
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    static string Open(int challenge) => Do("click Challenges", "click Challenge " + challenge, "look");

    /// <summary>
    /// Challenge n counts as done once the stored count exceeds n, so after challenge 1 it must be
    /// at least 2.
    /// </summary>
    static bool Completed(int challenge) => PlayerPrefs.GetInt(GameEnums.challangesCompleted) > challenge;

    /// <summary>The reward is paid, the next challenge unlocked and Retry goes back to the challenges.</summary>
    void AssertRewarded(int challenge)
    {
        var coins = StoreManager.GetCoins();
        // The balance stays the same across the wait, yet the log holds an AddCoins 50 call, so
        // the payment was made before the balance was read.
        Assert.Contains("ChallengeDone", Do("wait 2", "look"));
        Assert.Equal(coins, StoreManager.GetCoins());
        Assert.Contains("-->> AddCoins 50", log.ToString());
        var screen = Do("click Retry", "wait 0.1", "look");
        Assert.Contains("Challenges\n", screen);
        // After challenge n, button n+1 shows its number and n+2 stays locked; for n = 1 that
        // means Challenge 2 is open and Challenge 3 is locked.
        Assert.Contains("[Challenge " + (challenge + 1) + "] " + (challenge + 1) + "\n", screen);
        Assert.Contains("[Challenge " + (challenge + 2) + "] locked", screen);
    }

    [Fact]
    public void SurviveChallengeCompletesWhenTheTimeIsUp()
    {
        StartPastTutorial();
        var screen = Open(1);
        Assert.Contains("Details: Survive for 10 seconds", screen);
        Assert.Contains("Title: Challenge 1   (Reward 50 coins)", screen);
        Assert.Contains("ChallengeTimer: 00:00:10", Do("click StartChallenge", "look"));
        // Three seconds of waiting take the timer from 10 to 7, so it counts down in whole seconds
        // of game time.
        Assert.Contains("ChallengeTimer: 00:00:07", Do("wait 3", "look"));
        Dodge(() => Completed(1), 8);
        Assert.Contains("Score: Challenge completed", Do("look"));
        AssertRewarded(1);
    }

    [Fact]
    public void ScoreChallengeCompletesAtTheTargetScore()
    {
        StartPastTutorial(2);
        Assert.Contains("Details: Score 3", Open(2));
        Do("click StartChallenge");
        for (int i = 0; i < 3; i++) Dash(Shape(o => (int)o.type == Slot));
        Dodge(() => Completed(2), 1.1f);
        AssertRewarded(2);
    }

    [Fact]
    public void CollectChallengeCompletesWhenEnoughShapesOfItsColourAreDashed()
    {
        StartPastTutorial(3);
        Assert.Contains("Details: Collect        X2", Open(3));
        Do("click StartChallenge");
        var target = ChallangesHandler.instance.challengeCollectIndex;
        for (int collected = 0; collected < 2; collected++)
        {
            while (Slot != target) Do("key UpArrow 1");
            Dash(Shape(o => (int)o.type == target));
        }
        Dodge(() => Completed(3), 1.1f);
        Assert.False(Player.GetComponent<Collider2D>().enabled);
        AssertRewarded(3);
    }

    [Fact]
    public void LockedChallengesCannotBeOpenedOrStarted()
    {
        StartPastTutorial();
        Assert.Equal("Challenge 2 is locked\n", Do("click Challenges", "click Challenge 2"));
        var screen = Do("look");
        Assert.DoesNotContain("ChallengePopup", screen);
        Assert.Equal("no button StartChallenge on screen\n", Do("click StartChallenge"));
        Assert.False(GameManager_Dash.isChallengeMode);
    }
}
