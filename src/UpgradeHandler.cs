/*
 * Holds the unlock state of the character carousel as one saved bool per price entry, stored in
 * PlayerPrefs through PlayerPrefsX. Each frame, Update reads the carousel's current screen and
 * shows Play for an unlocked character or Buy for a locked one, with a price or a social label.
 * BuyChar either spends coins through StoreManager or, for screens 3, 5 and 7, starts a share or
 * follow action and unlocks the character two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UpgradeHandler : MonoBehaviour
{

    [SerializeField]
    Button playbtn,buyBtn;
    [SerializeField]
    Text priceTxt;
    [SerializeField]
    HorizontalScrollSnap horizonScroll;
    [SerializeField]
    GameObject[] socialIcons;
    public bool[] unlocked;
    int[] prices = new int[] { 0, 100, 200, 400, 450, 500, 500, 450, 400, 450, 500, 350, 400, 250, 200, 300, 100, 400, 450, 500, 250, 400, 450, 350, 350, 300, 500, 400 };
    [SerializeField]
    Color _orgColor, color1, color2, color3;

    /// <summary>
    /// Loads 20 flags when nothing is saved and grows them to one per price. Character 0 is always
    /// unlocked, and the array is written back.
    /// </summary>
    void Awake()
    {
        unlocked = PlayerPrefsX.GetBoolArray(GameEnums.charactersBought, false, 20);
        // Array.Resize keeps the saved flags in order and pads with false, so a saved 20-flag
        // array gains 8 locked entries to match the 28 prices.
        System.Array.Resize(ref unlocked, prices.Length);
        unlocked[0] = true;


        PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
        ShareIconsCheck();
    }

    void ShareIconsCheck()
    {
        // socialIcons is indexed for every character, so it needs at least 28 slots, as many as
        // unlocked; empty slots are skipped.
        for (int i = 0; i < unlocked.Length; i++)
        {
            if (socialIcons[i])
            {
                socialIcons[i].SetActive(!unlocked[i]);
            }
        }
    }

    void Update()
    {
        // The screen index doubles as the character index into both unlocked and prices.
        if (unlocked[horizonScroll._currentScreen])
        {
            playbtn.gameObject.SetActive(true);
            buyBtn.gameObject.SetActive(false);
        }
        else
        {
            buyBtn.gameObject.SetActive(true);
            playbtn.gameObject.SetActive(false);
            
            priceTxt.text = prices[horizonScroll._currentScreen].ToString();
            // Screens 3, 5 and 7 overwrite the price with a social label and a color, so their
            // price entries (400, 500 and 450) are never shown.
            if (horizonScroll._currentScreen == 3)
            {
                priceTxt.text = "SHARE";
                buyBtn.image.color = color1;
            }
            else if (horizonScroll._currentScreen == 5)
            {
                priceTxt.text = "FOLLOW";
                buyBtn.image.color = color2;
            }
            else if (horizonScroll._currentScreen == 7)
            {
                priceTxt.text = "FOLLOW";
                buyBtn.image.color = color3;
            }
            else
            {
                buyBtn.image.color =_orgColor;
            }






        }
    }

    public void BuyChar()
    {
        if (horizonScroll._currentScreen == 3)
        {
            StartCoroutine(Unlock(horizonScroll._currentScreen));

            if (AdManager.instance)
            {
                AdManager.instance.FacebookShare(0);
            }
            return;
        }
        else if (horizonScroll._currentScreen == 5)
        {
            StartCoroutine(Unlock(horizonScroll._currentScreen));

            if (AdManager.instance)
            {
                AdManager.instance.TwitterFollow(0);
            }
            return;
        }
        else if (horizonScroll._currentScreen == 7)
        {
            StartCoroutine(Unlock(horizonScroll._currentScreen));

            if (AdManager.instance)
            {
                AdManager.instance.InstagramFollow(0);
            }
            return;
        }

        Debug.Log("Current char " + horizonScroll._currentScreen);
        // GetCoins also refreshes StoreManager's cached total, which DeductCoins subtracts from.
        // With 150 coins, screen 1 (100) leaves 50, while screen 2 (200) logs that there are not
        // enough coins.
        if (StoreManager.GetCoins() >= prices[horizonScroll._currentScreen])
        {
            StoreManager.DeductCoins(prices[horizonScroll._currentScreen]);
            unlocked[horizonScroll._currentScreen] = true;
            PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);
        }
        else
        {
            Debug.Log("Not enough coins");
        }
    }

    IEnumerator Unlock(int i)
    {
        // The flag is set two seconds after the social action starts, without checking any result
        // from AdManager.
        yield return new WaitForSeconds(2);
        unlocked[i] = true;
        PlayerPrefsX.SetBoolArray(GameEnums.charactersBought, unlocked);

        ShareIconsCheck();
    }
}
