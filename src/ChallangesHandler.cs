/*
 * Runs challenge mode. A detail popup describes the chosen challenge, then the run starts and one
 * per-second check is polled through InvokeRepeating until its target is met: a survival
 * countdown, a score target or a collect count. On success each check shows the completion UI,
 * pays 50 coins, cancels itself and may raise the persisted unlock count. OpenChallenge must run
 * before StartChallenge, because it stores the slide and picks the collect colour that
 * StartChallenge reuses.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChallangesHandler : MonoBehaviour
{
    public static ChallangesHandler instance = null;
    public ChallangeData[] _challanges;

    public int challengeLevel;

    [SerializeField]
    public GameObject challengeUI;
    [SerializeField]
    public GameObject challengeDetailPop;

    [SerializeField]
    Text timerTxt;
    [SerializeField]
    Text detailsTxt;
    [SerializeField]
    Text ingameDetail;
    [SerializeField]
    Text detailTitle;

    [SerializeField]
    Image targetcolor;
    [SerializeField]
    Image targetcolor2;
    Color nocolor = Color.black;

    [SerializeField]
    ObstaclesHandler _obstacleHandler;

    [SerializeField]
    PlayerControl _player;

    [SerializeField]
    GameObject completeEffect;

    /// <summary>
    /// Unlock count loaded from PlayerPrefs, shared statically with the challenge selection page.
    /// </summary>
    public static int unlockedChallenges = 0;

    void Awake()
    {
        challengeUI.SetActive(false);
        instance = this;
        unlockedChallenges = PlayerPrefs.GetInt(GameEnums.challangesCompleted, 1);
        Debug.Log("unlockedChallenges" + unlockedChallenges);  
        // Black with zero alpha, used to hide the target colour swatch for challenges that are not
        // collect challenges.
        nocolor.a = 0;
    }

    Transform challengeSlide;

    public void OpenChallenge(Transform tr)
    {
        UIHandler_Dash.skinIndex = UIHandler_Dash.Instance.scrollRef._currentScreen;

        challengeDetailPop.SetActive(true);

        challengeSlide = tr;
        // Index is the sibling position within its page plus nine per preceding page; e.g. the
        // third slide (index 2) on the second page (index 1) gives 2 + 9 = 11, shown as "Challenge
        // 12".
        challengeLevel = tr.GetSiblingIndex() + tr.parent.GetSiblingIndex() * 9;

        detailTitle.text = "Challenge " + (challengeLevel + 1) + "   (Reward 50 coins)";

        // The three checks are separate ifs, so when several targets are set, the last matching
        // one decides the detail text and the swatch.
        if (_challanges[challengeLevel].timeToSurvive > 0)
        {
            tsp = new TimeSpan(0, 0, _challanges[challengeLevel].timeToSurvive);
            timerTxt.text = tsp.ToString();   
            detailsTxt.text = "Survive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
            targetcolor.color = nocolor;
        }

        if (_challanges[challengeLevel].taregetScore > 0)
        {
            detailsTxt.text = "Score " + _challanges[challengeLevel].taregetScore + " ";
            targetcolor.color = nocolor;
        }

        if (_challanges[challengeLevel].targetsToKill > 0)
        {
            detailsTxt.text = "Collect        X" + _challanges[challengeLevel].targetsToKill + "";
             

            // The integer Random.Range excludes its maximum, so this picks 0, 1 or 2, matching the
            // three SkinType branches below.
            challengeCollectIndex = UnityEngine.Random.Range(0, 3);
            targetcolor.color = _obstacleHandler.obColors[UIHandler_Dash.skinIndex].colors[challengeCollectIndex];
            targetcolor2.color = _obstacleHandler.obColors[UIHandler_Dash.skinIndex].colors[challengeCollectIndex];

            if (challengeCollectIndex == 0)
                collectTargetType = SkinType.type1;
            else if (challengeCollectIndex == 1)
                collectTargetType = SkinType.type2;
            else if (challengeCollectIndex == 2)
                collectTargetType = SkinType.type3;
        }
    }

    public void HideChallengePop()
    {
        challengeDetailPop.SetActive(false);
    }

    public void StartChallenge(Transform tr)
    {
        Debug.Log("tr" + tr.name);
        // The passed transform is only logged; the slide stored by OpenChallenge decides the
        // level.
        tr = challengeSlide;
        challengeLevel = tr.GetSiblingIndex() + tr.parent.GetSiblingIndex() * 9;

        // Levels above the unlock count are refused; a level equal to it still passes.
        if (challengeLevel > unlockedChallenges) return;
        GameManager_Dash.isChallengeMode = true;
        UIHandler_Dash.Instance.StartGame(false);
        GameManager_Dash.isChallengeMode = true;


        challengeUI.SetActive(true);

        timerTxt.text = string.Empty;
        // After five seconds the detail panel slides out to x = 1500 over one second.
        detailsTxt.transform.parent.DOLocalMoveX(1500f, 1).SetDelay(5);

        Debug.Log("challenge level " + challengeLevel + " skin " + UIHandler_Dash.skinIndex);
        if (_challanges[challengeLevel].timeToSurvive > 0)
        {
            tsp = new TimeSpan(0, 0, _challanges[challengeLevel].timeToSurvive);
            timerTxt.text = tsp.ToString();
            // The first tick comes after one second and then every second, each one subtracting a
            // second from tsp.
            InvokeRepeating("RunTimer", 1, 1);
            ingameDetail.text = "Suyrvive for " + _challanges[challengeLevel].timeToSurvive + " seconds";
        }
        if (_challanges[challengeLevel].taregetScore > 0)
        {
            InvokeRepeating("ValidateScore", 1, 1);
            ingameDetail.text = "Score X" + _challanges[challengeLevel].taregetScore + "";
        }
        if (_challanges[challengeLevel].targetsToKill > 0)
        {
            UIHandler_Dash.Instance.textfields[0].enabled=false;
            InvokeRepeating("ValidateKills", 1, 1);
            detailsTxt.text = "Collect " + _challanges[challengeLevel].targetsToKill + " ";
            targetcolor.color = _obstacleHandler.obColors[UIHandler_Dash.skinIndex].colors[challengeCollectIndex];
            targetcolor2.color = _obstacleHandler.obColors[UIHandler_Dash.skinIndex].colors[challengeCollectIndex];
        }
    }

    int collected;
    public int challengeCollectIndex;
    public SkinType collectTargetType;

    private void RunTimer()
    {
        ingameDetail.text = "Survive for " + _challanges[challengeLevel].timeToSurvive + " seconds"; 
        TimeSpan period = TimeSpan.FromSeconds(1);
        // With 30 seconds to survive, tsp reaches zero on the 30th call, about 30 seconds after
        // the start.
        tsp = tsp.Subtract(period);  
        timerTxt.text = (tsp.ToString());
        if (tsp.TotalSeconds <= 0)
        {  
            UIHandler_Dash.Instance.ShowScoreIngame("Challenge completed");
            UIHandler_Dash.Instance.ShowPage(5, 2f);
            UIHandler_Dash.Instance.ShowScores();

            completeEffect.SetActive(true);
            GameManager_Dash.gamePaused = true;

            StoreManager.AddCoins(50, true);

            CancelInvoke("RunTimer");
           
            // Only finishing the newest unlocked challenge raises the count, so replaying an
            // earlier one unlocks nothing; e.g. with 3 unlocked, finishing index 2 makes it 4.
            if (challengeLevel >= unlockedChallenges - 1)
            {
                unlockedChallenges++;                 
            }
            PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges); 
            GameManager_Dash.isChallengeMode = true;
            return;
        }
    }

    void ValidateKills()
    {
        // The remaining count is clamped at zero so the text never goes negative after extra
        // collects.
        timerTxt.text = "Collect X" + Mathf.Clamp(_challanges[challengeLevel].targetsToKill - collected, 0, 1000) + " ";

        if (collected >= _challanges[challengeLevel].targetsToKill)
        {
            UIHandler_Dash.Instance.ShowScoreIngame("Challenge completed");
            UIHandler_Dash.Instance.ShowPage(5, 2f);
            UIHandler_Dash.Instance.ShowScores();

            completeEffect.SetActive(true);
            // Unlike the other two checks, this one stops obstacle spawning and disables the
            // player's collider instead of setting gamePaused.
            ObstaclesHandler.Instance.PauseCreation = true;
            _player.gameObject.GetComponent<Collider2D>().enabled = false;

            StoreManager.AddCoins(50, true);

            CancelInvoke("ValidateKills");          

            if (challengeLevel >= unlockedChallenges - 1)
            {
                unlockedChallenges++;
            }
            PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
            GameManager_Dash.isChallengeMode = true;

            return;
        }
    }

    void ValidateScore()
    {
        // Remaining points are the target minus the current score; e.g. a target of 200 with a
        // score of 150 shows "Score 50 More".
        timerTxt.text = "Score " + (_challanges[challengeLevel].taregetScore - GameManager_Dash.Score) +" \n More";

        if (GameManager_Dash.Score >= _challanges[challengeLevel].taregetScore)
        {
            UIHandler_Dash.Instance.ShowScoreIngame("Challenge completed");
            UIHandler_Dash.Instance.ShowPage(5, 2f);
            UIHandler_Dash.Instance.ShowScores();

            completeEffect.SetActive(true);
            GameManager_Dash.gamePaused = true;

            StoreManager.AddCoins(50, true);

            CancelInvoke("ValidateScore");
          
            if (challengeLevel >= unlockedChallenges - 1)
            {
                unlockedChallenges++;
            }
            PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
            GameManager_Dash.isChallengeMode = true;
            return;
        }
    }

    TimeSpan tsp;

    /// <summary>
    /// Relies on instance being set in Awake; the challenge UI is hidden in Awake and shown in
    /// StartChallenge.
    /// </summary>
    public static bool IsActive()
    {
        return instance.challengeUI.activeSelf;
    }

    /// <summary>
    /// Raises the count that ValidateKills compares against targetsToKill.
    /// </summary>
    public void Collect()
    {
        collected++;
    }
}

/// <summary>
/// Any field above zero enables that kind of check; zero leaves it off.
/// </summary>
[System.Serializable]
public class ChallangeData
{
    public int timeToSurvive;
    public int taregetScore;
    public int targetsToKill;
}
