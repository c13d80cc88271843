/*
 * Drives a free-gift button with a three-minute cooldown. Update compares the clock with the
 * static oldtime and shows either a countdown or the words Free Gift, and ClaimGift pays out only
 * while that text is shown. Claims go through UIHandler_Dash, which adds the coins and animates
 * them, and then advance the static _giftIndex to choose the next gift button. The social claim
 * methods start a share or follow action and call ClaimGift two seconds later.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class TimerGift : MonoBehaviour
{
    [SerializeField] Text timerTxt;

    /// <summary>
    /// This stays DateTime.MinValue until the first claim, so the elapsed time is huge, the
    /// remainder is negative and the text reads Free Gift from the start.
    /// </summary>
    static DateTime oldtime;
    public static bool isShowed = false;
    [SerializeField] Transform icon;
    [SerializeField] Transform rewardPos;
    [SerializeField] GameObject claimEffect;
    [SerializeField] Transform coinStatusPos;


    private TimeSpan duration = new TimeSpan(0, 3, 0);

    void Start()
    {

        UIHandler_Dash.Instance.ShowGiftButton(UIHandler_Dash._giftIndex);

        if (GameManager_Dash.isChallengeMode)
        {
            UIHandler_Dash.Instance.ShowGiftButtonChMode(UIHandler_Dash._giftIndex);
        }


        // Rocks the icon between -15 and 15 degrees at 0.5 seconds per swing, for 100 swings.
        icon.eulerAngles = new Vector3(0, 0, -15);
        icon.DORotate(Vector3.forward * 15f, 0.5f).SetLoops(100, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    void Update()
    {

        TimeSpan span = DateTime.Now - oldtime;
        TimeSpan remain = duration - span;

        if (remain.TotalSeconds > 0)
        {
            // Keeps only minutes and seconds, so 2 min 5.7 s left is shown as 00:02:05.
            TimeSpan timesTOToText = new TimeSpan(0, remain.Minutes, remain.Seconds);

            timerTxt.text = timesTOToText.ToString();
        }
        else
        {
            timerTxt.text = "Free Gift";
        }
    }

    public void ClaimGift()
    {
        // Claiming is tied to the text that Update writes, so a claim during the countdown does
        // nothing.
        if (timerTxt.text.Contains("Free"))
        {
            UIHandler_Dash.Instance.ClaimGift(rewardPos.transform, coinStatusPos);
            claimEffect.SetActive(true);
            // isShowed is static and is not reset in this class, so the cooldown starts at the
            // first claim only; once three minutes have passed since then, later claims find the
            // text already free.
            if (!isShowed)
            {
                oldtime = DateTime.Now;
                isShowed = true;
                Debug.Log(" time now " + System.DateTime.Now);
            }

            UIHandler_Dash._giftIndex++;
           
            // Indices 0 and 1 show the next gift button; after that, 5 is passed, which hides
            // every button when the array has five or fewer entries.
            if (UIHandler_Dash._giftIndex <= 1)
            {
                if (!GameManager_Dash.isChallengeMode)
                {
                    UIHandler_Dash.Instance.ShowGiftButton(UIHandler_Dash._giftIndex);
                }
                else
                {
                    UIHandler_Dash.Instance.ShowGiftButtonChMode(UIHandler_Dash._giftIndex);
                }
            }
            else
            {
                if (!GameManager_Dash.isChallengeMode)
                {
                    UIHandler_Dash.Instance.ShowGiftButton(5);
                }
                else
                {
                    UIHandler_Dash.Instance.ShowGiftButtonChMode(5);
                }
            }
        }
    }

    public void ShareClaim()
    {
        if (AdManager.instance)
        {

            AdManager.instance.FacebookShare(0);
        }
        // ClaimGift runs two seconds later and still pays out only if the text reads Free at that
        // moment.
        Invoke("ClaimGift", 2f);
    }

    public void FollowClaim()
    {
        if (AdManager.instance)
        {

            AdManager.instance.TwitterFollow(0);
        }
        Invoke("ClaimGift", 2f);
    }

    public void InstaClaim()
    {
        if (AdManager.instance)
        {
            AdManager.instance.InstagramFollow(0);
        }
        Invoke("ClaimGift", 2f);
    }


}
