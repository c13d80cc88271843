using System;
using UnityEngine;
using UnityEngine.UI;

public static class DailyBonus
{
    public static int dailyCoins = 100;

    /// <summary>
    /// The coins due today: the day's bonus until it is paid, then 0 until the next day.
    /// </summary>
    public static int CheckDailyCoins()
    {
        if (PlayerPrefs.GetString(GameEnums.dailyBonusDay) == Today())
        {
            return 0;
        }
        return dailyCoins;
    }

    public static string Today()
    {
        return DateTime.Now.ToString("yyyy-MM-dd");
    }
}

/// <summary>
/// The behaviour on the daily bonus pop-up. UIHandler_Dash runs Open through Invoke when coins are due.
/// </summary>
public class DailyBonus_BM : MonoBehaviour
{
    public static DailyBonus_BM Instance;
    public static bool dailyBonusOpened;
    public Text rewardTxt;
    [SerializeField]
    GameObject popup;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the pop-up, pays today's coins and keeps the day, so the bonus is paid once a day.
    /// </summary>
    public void Open()
    {
        popup.SetActive(true);
        dailyBonusOpened = true;
        StoreManager.AddCoins(DailyBonus.CheckDailyCoins());
        PlayerPrefs.SetString(GameEnums.dailyBonusDay, DailyBonus.Today());
    }
}
