/*
 * PlayerPrefs key strings kept in one place; several values differ from their field names, and the
 * data is stored under the string value.
 */
using UnityEngine;

public static class GameEnums
{
    public static string totalCoins = "totalCoins";
    public static string charactersBought = "vehicleBought";
    public static string skinsBought = "skinsBought";
    public static string ProfileName = "_ProfileName";

    public static string challangesCompleted = "challangesDone";
    public static string InputFiledCount = "InputFiledCount";

    public static string helpShowed = "helpShowed";

    public static string levelsKey = "levelsUnlocked";
    public static string bestScore = "_bestScore";
    public static string dailyBonusDay = "dailyBonusDay";
}
