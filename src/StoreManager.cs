/*
 * Keeps the coin balance in PlayerPrefs with a static cached copy, and raises coinsUpdatedEvent
 * after each saved change so that listeners can refresh. AddCoins reloads the stored value first,
 * while DeductCoins works on the cached copy.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour
{
    public delegate void  CoinsUpdateStatus ();
    public static  event  CoinsUpdateStatus  coinsUpdatedEvent;
    public static int totalCoins = 0;

    public static int GetCoins()
    {
        // The cached value is only the fallback for when no key has been saved yet.
        totalCoins = PlayerPrefs.GetInt(GameEnums.totalCoins, totalCoins);
        return totalCoins;
    }
    public static void AddCoins(int _coins,bool toastEnable =true)
    {
        totalCoins = GetCoins();
        totalCoins += _coins;
        totalCoins = Mathf.Clamp(totalCoins, 0, int.MaxValue);
        PlayerPrefs.SetInt(GameEnums.totalCoins, totalCoins);
        if (coinsUpdatedEvent != null)
        {
            coinsUpdatedEvent();
        }
        Debug.LogError("-->> AddCoins " + _coins);
       
    }
    public static void DeductCoins(int coins)
    {
        // Subtracts from the cached total, so callers read GetCoins first, as
        // UpgradeHandler.BuyChar does; the clamp turns 30 minus 50 into 0 rather than -20.
        totalCoins -= coins;
        totalCoins = Mathf.Clamp(totalCoins, 0, int.MaxValue);
        PlayerPrefs.SetInt(GameEnums.totalCoins, totalCoins);
        if (coinsUpdatedEvent != null)
        {
            coinsUpdatedEvent();
        }

    }
}
