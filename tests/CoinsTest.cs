/*
 * Checks that the coin balance, read from a prefs file, is saved and shown on the menu after each
 * change.
 */
using System.IO;
using PelnoRen;
using UnityEngine;
using Xunit;

public class CoinsTest : GameTest
{
    [Fact]
    public void BalanceIsSavedNeverNegativeAndShown()
    {
        File.WriteAllText(prefs, GameEnums.totalCoins + "\t30\n");
        Start(prefs);
        Assert.Contains("Coins: 30", Do("look"));

        StoreManager.AddCoins(20);
        Assert.Equal(50, PlayerPrefs.GetInt(GameEnums.totalCoins));
        Assert.Contains("Coins: 50", Do("look"));

        // Deducting 80 from 50 would leave -30; the expected balance is 0.
        StoreManager.DeductCoins(80);
        Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.totalCoins));
        Assert.Contains("Coins: 0", Do("look"));
    }
}
