/*
 * Runs the menu, in-game, fail and challenge screens and is reachable through the static Instance.
 * ShowPage switches the active page in a coroutine and, for each page index, picks background
 * music from SoundManager and tells AdManager which page is up. After a fail, Update runs a
 * five-second continue countdown that ends in ShowFail, which pays out the run's coins and then
 * shows the fail page or reloads the scene. Static fields such as _giftIndex, skinIndex and
 * totalRetrys keep their values across those reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
public class UIHandler_Dash : MonoBehaviour
{

    public static UIHandler_Dash Instance = null;
    [SerializeField]
    GameObject ingameObj, helpIngame;
    public Text countdown, levelTxt;
    [SerializeField]
    SoundManager _soundManager;
    [SerializeField]
    public GameObject[] giftButtons;
    [SerializeField]
    public GameObject[] giftButtonsChMode;
    [SerializeField]
    Button challengeBtn;
    [SerializeField]
    GameObject[] pages;
    [SerializeField]
    public Text[] textfields;
    [SerializeField] Image failtimer;



    float timerVal = 5;
    [SerializeField] Text timerTxt;
    bool startTimer;
    public static int _giftIndex = 0;
    [SerializeField]
    GameObject coinEffect;
    [SerializeField]
    GameObject _coin;
    [SerializeField]
    GameObject coinStatus;
    public static int totalRetrys = 0;
    [SerializeField]
    public HorizontalScrollSnap scrollRef;
    public static int skinIndex;
    [SerializeField]
    GameObject sounOn, soundOff;
    [SerializeField] Button continueBtn;

    void Awake()
    {
        // Set first so that other scripts' Start methods, such as TimerGift's, find the instance.
        Instance = this;
        if (GameManager_Dash.isChallengeMode)
        {
            ShowPage(3);
        }
        else
        {
            ShowPage(0);
        }

        CheckSoundBtn();



        // A saved help flag of 0 means the tutorial has not been shown, so the next game starts as
        // a help level and the challenge button stays disabled.
        if (PlayerPrefs.GetInt(GameEnums.helpShowed, 0) == 0)
        {
            GameManager_Dash.isHelpLevel = true;
            challengeBtn.interactable = false;
        }
        else
        {
            GameManager_Dash.isHelpLevel = false;
        }
        Debug.Log("isHelp " + GameManager_Dash.isHelpLevel);
    }



    void Start()
    {

        // CheckDailyCoins is called twice, once to decide and once to fill the reward text, and
        // the popup opens after one second.
        if (DailyBonus.CheckDailyCoins() > 0 && !DailyBonus_BM.dailyBonusOpened)
        {
            DailyBonus_BM.Instance.Invoke("Open", 1);
            DailyBonus_BM.Instance.rewardTxt.text = string.Empty + DailyBonus.CheckDailyCoins();
        }
        countdown.enabled = false;
        // Runs 0.2 seconds later; because skinIndex is static, a Retry reload brings the skin
        // carousel back to the skin picked in StartGame.
        Invoke("gotolastUpgrade", 0.2f);
    }

    void gotolastUpgrade()
    {
        Debug.Log("--goto upgrade " + skinIndex);
        if (skinIndex > 0)
            scrollRef.GoToScreen(skinIndex);
    }
    public void ShowPage(int index, float delay = 0)
    {
        // The switch happens inside a coroutine after WaitForSeconds, so the page has not yet
        // changed when ShowPage returns.
        StartCoroutine(ShowPageFun(index, delay));
    }
    public void ShowPage(int indexx)
    {
        StartCoroutine(ShowPageFun(indexx, 0f));
    }

    IEnumerator ShowPageFun(int index, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        foreach (var item in pages)
        {
            item.SetActive(false);
        }
        pages[index].SetActive(true);
        Debug.Log("page Index " + index);

        if (AdManager.instance)
        {
            AdManager.instance.HideLCMoreGames();
        }

        // Page indices: 0 is the menu with clip 0 looping, 1 is in-game with clip 1 looping, 2
        // plays clip 4 once, 3 keeps the current music, 4 plays clip 2 or 3 once, and 5 leaves the
        // music as it is; each index also sends AdManager its page type.
        if (index == 0)
        {
            _soundManager.PlayBgOf(0, true);

            if (AdManager.instance)
            {
                AdManager.instance.RunActions(AdManager.PageType.Menu, 1);
            }
        }
        else if (index == 1)
        {
            _soundManager.PlayBgOf(1, true);

            if (AdManager.instance)
            {
                AdManager.instance.RunActions(AdManager.PageType.InGame, 1);
            }
        }

        else if (index == 4)
        {
            // The int overload of Random.Range excludes the upper bound, so this picks clip 2 or
            // 3.
            _soundManager.PlayBgOf(UnityEngine.Random.Range(2, 4), false);
            if (AdManager.instance)
            {
                AdManager.instance.ShowLCMoreGames();
            }

            if (AdManager.instance)
            {
                AdManager.instance.RunActions(AdManager.PageType.LF, PlayerControl.totalFails);
            }
        }
        else if (index == 2)
        {
            _soundManager.PlayBgOf(4, false);
            if (AdManager.instance)
            {
                AdManager.instance.RunActions(AdManager.PageType.PreLF, 1);
            }
        }
        else if (index == 3)
        {
            if (AdManager.instance)
            {
                AdManager.instance.RunActions(AdManager.PageType.InGame, 1);
            }
        }
        else if (index == 5)
        {
            if (AdManager.instance)
            {
                AdManager.instance.RunActions(AdManager.PageType.LC, ChallangesHandler.unlockedChallenges);
            }
            if (AdManager.instance)
            {
                AdManager.instance.ShowLCMoreGames();
            }
        }
    }
    public void Fail()
    {
        Debug.Log("Fail " + GameManager_Dash.Score);

        // In a help level the countdown never starts, so Update does not reach ShowFail from here.
        if (!GameManager_Dash.isHelpLevel)
        {
            startTimer = true;
        }
        ShowScores();

    }

    public void ShowScores()
    {
        textfields[2].text = GameManager_Dash.Score.ToString();
        textfields[4].text = GameManager_Dash.Score.ToString();
        // GetInt returns 0 when no best score is saved, so the first positive score becomes the
        // best and is submitted.
        if (GameManager_Dash.Score > PlayerPrefs.GetInt(GameEnums.bestScore))
        {
            PlayerPrefs.SetInt(GameEnums.bestScore, GameManager_Dash.Score);
            if (AdManager.instance)
            {
                AdManager.instance.SubmitScore(PlayerPrefs.GetInt(GameEnums.bestScore));
            }
        }
        textfields[3].text = "BEST SCORE : " + PlayerPrefs.GetInt(GameEnums.bestScore);
    }




    public void cancelTimer()
    {
        startTimer = false;
        timerVal = 5;
    }
    void Update()
    {
        if (startTimer)
        {
            // timerVal starts at 5, so at 3.4 the ring is 68% full and the text shows 3; the clamp
            // keeps the text at 0 once the value goes negative.
            timerVal -= Time.deltaTime;
            failtimer.fillAmount = timerVal / 5;
            int intTime = Mathf.RoundToInt(timerVal);
            intTime = Mathf.Clamp(intTime, 0, 10);
            timerTxt.text = intTime.ToString();
            // Continue is disabled at zero, but ShowFail waits until -2, which leaves the screen
            // showing 0 for two more seconds.
            if (timerVal <= 0)
            {
                continueBtn.interactable = false;
            }
            if (timerVal <= -2)
            {
                // ShowFail clears startTimer, so this runs once per countdown.
                ShowFail();
            }
        }
    }


    public void ShowGiftButton(int val)
    {
        // An index past the end hides every gift button, which is how TimerGift removes them after
        // the last claim.
        if (val >= giftButtons.Length)
        {
            val = 0;
            for (int i = 0; i < giftButtons.Length; i++)
            {
                giftButtons[i].SetActive(false);
            }
            return;
        }

        for (int i = 0; i < giftButtons.Length; i++)
        {
            giftButtons[i].SetActive(false);
        }
        if (giftButtons[val])
        {
            giftButtons[val].SetActive(true);
        }

    }

    public void ShowGiftButtonChMode(int val)
    {
        if (val >= giftButtonsChMode.Length)
        {
            val = 0;
            for (int i = 0; i < giftButtonsChMode.Length; i++)
            {
                giftButtonsChMode[i].SetActive(false);
            }
            return;
        }

        for (int i = 0; i < giftButtonsChMode.Length; i++)
        {
            giftButtonsChMode[i].SetActive(false);
        }
        if (giftButtonsChMode[val])
        {
            giftButtonsChMode[val].SetActive(true);
        }

    }

    public void VideoContinue()
    {
    }
    public void ClaimGift(Transform trans, Transform coinStatusPos)
    {
        // Each claim pays a fixed 50 coins, which StoreManager saves at once.
        StoreManager.AddCoins(50);
        coinEffect.SetActive(true);
        SoundManager.obj.PlaySource2Clip(0, 0);
        // Spawns 15 coins at the effect position and scatters each to a random point between trans
        // and the effect, inset by 1.5 units, in 0.3 seconds. The coins then fly to the counter
        // one every 0.1 seconds, so coin 0 leaves at 0.5 s and coin 14 at 1.9 s.
        for (int i = 0; i < 15; i++)
        {
            Vector3 pos;
            pos = trans.transform.position;
            pos.x = UnityEngine.Random.Range(trans.transform.position.x + 1.5f, coinEffect.transform.position.x - 1.5f);
            pos.y = UnityEngine.Random.Range(trans.transform.position.y + 1.5f, coinEffect.transform.position.y - 1.5f);
            GameObject obj = GameObject.Instantiate(_coin, trans);
            obj.transform.localScale = Vector3.one;
            obj.transform.position = (coinEffect.transform.position);
            obj.transform.DOMove(pos, 0.3f);
            obj.transform.DOMove(coinStatusPos.position, 0.3f).SetDelay((i * 0.1f) + 0.5f);
        }
    }

    public void Retry()
    {
        Debug.Log(" isChallengeMode " + GameManager_Dash.isChallengeMode);
        startTimer = false;
        // Reloading the scene resets the instance fields, while the static totalRetrys, skinIndex
        // and _giftIndex keep their values.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        totalRetrys++;
    }

    public void StartGame(bool needSkinSelect = true)
    {
        // Stored in a static field so that a reload can scroll the carousel back to it.
        if (needSkinSelect)
            skinIndex = scrollRef._currentScreen;
        ShowPage(1);
        if (GameManager_Dash.isHelpLevel)
        {
            helpIngame.SetActive(true);
        }
        else
        {
            ingameObj.SetActive(true);
        }
        // Starting a game here leaves challenge mode, so a later Retry reload opens on page 0
        // rather than page 3.
        GameManager_Dash.isChallengeMode = false;

    }

    public void ShowScoreIngame(string str)
    {
        textfields[0].text = str;
        textfields[0].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);
    }

    public void SoundOn()
    {
        SoundManager.obj.EnableSounds();
        SoundManager.obj.EnableMusic();
        CheckSoundBtn();
    }

    public void SoundOff()
    {
        SoundManager.obj.DisableMusic();
        SoundManager.obj.DisableSounds();
        CheckSoundBtn();
    }

    void CheckSoundBtn()
    {
        // Only the effects flag drives this toggle; SoundOn and SoundOff change music and effects
        // together, so the two flags stay in step through these buttons.
        sounOn.SetActive(!SoundManager.ismutesound);
        soundOff.SetActive(SoundManager.ismutesound);
    }

    public void StartHelp()
    {
        GameManager_Dash.isHelpLevel = true;
        StartGame();
    }

    public void ShowFail()
    {
        startTimer = false;
        // Cancels any Fail call still pending through Invoke on this component, so it cannot run
        // after this point.
        Instance.CancelInvoke("Fail");
        Debug.Log(" coins earned " + GameManager_Dash.instance.player.coinsEarned);
        // The coins earned in the run are added here, before the fail page is shown or the
        // challenge scene is reloaded.
        StoreManager.AddCoins(GameManager_Dash.instance.player.coinsEarned);
        if (!GameManager_Dash.isChallengeMode)
            ShowPage(4);
        else
            Retry();
    }

    public void ShowLeaderBoard()
    {
        AdManager.instance.ShowLeaderBoards();
    }

    public void ShowAchievements()
    {
        AdManager.instance.ShowAchievements();
    }

}
