/*
 * Drives the menu through Do commands and checks the text it shows, the saved prefs and the
 * AdManager lines the game writes to the captured log. Most tests run on the fresh game the base
 * constructor starts with no prefs file. In that game a daily bonus of 100 coins arrives about a
 * second in, so tests that need coins wait 1.5 seconds first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuShowsBalanceMusicAndTheSkinsPrices()
    {
        var screen = Do("look");
        Assert.Contains("Menu\n  Coins: 0", screen);
        Assert.Contains("[Play]", screen);
        Assert.Contains("Music: menu", screen);
        Assert.DoesNotContain("[Buy]", screen);

        // Swiping the Skins scroller to page 2 replaces Play with a Buy button priced 200.
        screen = Do("swipe Skins 2", "look");
        Assert.Contains("[Buy] 200", screen);
        Assert.DoesNotContain("[Play]", screen);

        var skins = Object.FindObjectsOfType<HorizontalScrollSnap>().First(s => s.name == "Skins");
        // Adds eight children named Skin21 to Skin28, so the scroller can reach page 20, whose
        // price is expected to be 250.
        for (int i = 20; i < 28; i++) new GameObject("Skin" + (i + 1)).transform.parent = skins.transform;
        Assert.Contains("[Buy] 250", Do("swipe Skins 20", "look"));
    }

    [Fact]
    public void DailyBonusShowsAndPaysASecondAfterTheStart()
    {
        Assert.DoesNotContain("Reward", Do("wait 0.9", "look"));
        // At 0.9 seconds no reward shows; by 1.1 seconds the bonus window is open and its 100
        // coins are already in the balance.
        var screen = Do("wait 0.2", "look");
        Assert.Contains("DailyBonus\n  Reward: 100\n  [CloseBonus]", screen);
        Assert.Contains("Coins: 100", screen);
        Assert.DoesNotContain("DailyBonus", Do("click CloseBonus", "look"));
    }

    [Fact]
    public void DailyBonusIsPaidOnceADay()
    {
        // The constructor started without a prefs file; this start reads the test's own file, and
        // the bonus paid here is saved into it.
        Start(prefs);
        Do("wait 1.5");
        // A second start on the same day finds the claim saved and pays nothing, so the balance
        // stays at 100.
        Start(prefs);
        var screen = Do("wait 1.5", "look");
        Assert.DoesNotContain("DailyBonus", screen);
        Assert.Contains("Coins: 100", screen);

        // Replacing today's stored date with an old one makes the next start see a new day and pay
        // again, giving 200.
        File.WriteAllText(prefs, File.ReadAllText(prefs).Replace(DailyBonus.Today(), "2000-01-01"));
        Start(prefs);
        Assert.Contains("Coins: 200", Do("wait 1.5", "look"));
    }

    [Fact]
    public void BuyingASkinTakesItsPriceAndUnlocksIt()
    {
        // After the 100-coin bonus, skin 1 costs exactly the balance, so buying it leaves 0 and
        // sets index 1 of the 20-entry bought array.
        Do("wait 1.5", "swipe Skins 1");
        var screen = Do("click Buy", "look");
        Assert.Contains("Coins: 0", screen);
        Assert.Contains("[Play]", screen);
        Assert.True(PlayerPrefsX.GetBoolArray(GameEnums.charactersBought, false, 20)[1]);
    }

    [Fact]
    public void TooFewCoinsBuyNothing()
    {
        Do("wait 1.5", "swipe Skins 2");
        var screen = Do("click Buy", "look");
        Assert.Contains("Coins: 100", screen);
        Assert.Contains("[Buy] 200", screen);
        // The refused purchase shows only in the log, which the base class captures from Console.
        Assert.Contains("Not enough coins", log.ToString());
    }

    [Fact]
    public void SocialSkinUnlocksTwoSecondsAfterTheShare()
    {
        // The share skin shows SHARE instead of a price and is still locked 1.5 seconds after the
        // click; by 2 seconds it has unlocked.
        Assert.Contains("[Buy] SHARE", Do("swipe Skins 3", "click Buy", "wait 1.5", "look"));
        Assert.Contains("AdManager: FacebookShare", log.ToString());
        var screen = Do("wait 0.5", "look");
        Assert.Contains("[Play]", screen);
        Assert.Contains("Coins: 100", screen);
    }

    [Fact]
    public void GiftPaysFiftyWithTheCoinFlightThenCountsDown()
    {
        Do("wait 1.5");
        var screen = Do("click Gift", "look");
        Assert.Contains("Coins: 150", screen);
        // The pattern allows the timer to start with 00:02 or 00:03, followed by any seconds.
        Assert.Matches(@"GiftTimer: 00:0[23]:\d\d\n  \[Share\]", screen);
        // The flying coin is taken to be the last Image found; its position must change within 0.3
        // seconds.
        var coin = Object.FindObjectsOfType<UnityEngine.UI.Image>()[^1].transform;
        var start = coin.position;
        Do("wait 0.3");
        Assert.NotEqual(start.ToString(), coin.position.ToString());
    }

    [Fact]
    public void SocialClaimsPayOnlyWhileTheGiftIsFree()
    {
        StartPastTutorial();
        // Follow pays its 50 only after about two seconds, not after 1.5.
        Do("wait 1.5", "click Challenges", "click Follow", "wait 1.5");
        Assert.Equal(100, StoreManager.GetCoins());
        Do("wait 0.5");
        Assert.Equal(150, StoreManager.GetCoins());
        Assert.Contains("AdManager: TwitterFollow", log.ToString());

        // Once the gift has been claimed through Follow, Share pays nothing even after 2.5
        // seconds.
        Do("click Back", "click Share", "wait 2.5");
        Assert.Equal(150, StoreManager.GetCoins());
    }

    [Fact]
    public void MuteStopsMusicAndSoundsUntilUnmute()
    {
        var screen = Do("click Mute", "look");
        Assert.Contains("Music: none", screen);
        Assert.Contains("[Unmute]", screen);
        Assert.DoesNotContain("[Mute]", screen);
        // A Leaderboard click is where SOURCE3 is checked; it must stay silent while muted.
        Do("click Leaderboard");
        Assert.False(SoundManager.obj.SOURCE3.isPlaying);

        screen = Do("click Unmute", "click Leaderboard", "look");
        Assert.Contains("Music: menu", screen);
        Assert.Contains("[Mute]", screen);
        Assert.True(SoundManager.obj.SOURCE3.isPlaying);
    }

    [Fact]
    public void LeaderboardAndAchievementsReachTheService()
    {
        Do("click Leaderboard", "click Achievements");
        Assert.Contains("AdManager: ShowLeaderBoards\n", log.ToString());
        Assert.Contains("AdManager: ShowAchievements\n", log.ToString());
    }
}
