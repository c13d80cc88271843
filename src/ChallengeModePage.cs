/*
 * Builds the challenge selection grid. It numbers each child button from 1, enables only those
 * below the saved unlock count, shows the unlock button while any stay locked, and moves a page
 * marker every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ChallengeModePage : MonoBehaviour {

    public static ChallengeModePage Instance;
    [SerializeField] HorizontalScrollSnap horizonScroll;
    [SerializeField] Transform[] dots;
    [SerializeField] GameObject buttonsParent;
    [SerializeField] GameObject unlockButton;

    Button[] allbtns;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        allbtns = buttonsParent.GetComponentsInChildren<Button>();

        for (int i = 0; i < allbtns.Length; i++)
        {
            allbtns[i].GetComponentInChildren<Text>().text = (i + 1) + "";
        }
        CheckUnlockStatuses();
    }

    public void CheckUnlockStatuses()
    {
        // Re-reads PlayerPrefs so progress saved during a challenge is picked up; e.g. a value of
        // 3 leaves buttons 1 to 3 clickable and disables the rest.
        ChallangesHandler.unlockedChallenges = PlayerPrefs.GetInt(GameEnums.challangesCompleted, 1);
        Debug.Log("CheckUnlockStatuses " + ChallangesHandler.unlockedChallenges);

        for (int i = 0; i < allbtns.Length; i++)
        {
            allbtns[i].interactable = true;
        }

        for (int i = ChallangesHandler.unlockedChallenges; i < allbtns.Length; i++)
        {
            allbtns[i].interactable = false;          
        }

        unlockButton.SetActive(!IsAllUnlocked()); 
    }

    bool IsAllUnlocked()
    {
        bool isAllUnlocked = true;
        for (int i = 0; i < allbtns.Length; i++)
        {
            if (!allbtns[i].interactable)
            {
                isAllUnlocked = false;
            }      
        }
        return isAllUnlocked;
    }

    private void Update()
    {
        // Places dots[3] on the dot whose index equals the current page.
        dots[3].position = dots[horizonScroll.CurrentPage].position;
    }
}
