/*
 * Tutorial helper on the player. The first two obstacle contacts pause the game, and dragging
 * resumes it. After more than ten drag events it shows the next tip, hides the hand, and two
 * seconds later raises helpsFinished, which PlayerControl's tutorial checks read.
 */
using UnityEngine;

public class PlayerHelp : MonoBehaviour
{
    public static PlayerHelp Instance;
    public int helpsFinished;
    [SerializeField] private TextMesh helpText;
    [SerializeField] private Collider2D colld;
    private bool isDragged, isUsed;
    private int obstHits, drags;

    [SerializeField] public GameObject hand;

    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        helpText.text = string.Empty;
        hand.SetActive(false);
    }

    /// <summary>
    /// Sets the help text after val seconds; callers start it through PlayerHelp.Instance.
    /// </summary>
    public System.Collections.IEnumerator ShowText(string str, int val = 0)
    {
        yield return new WaitForSeconds(val);
        helpText.text = str;
    }

    private void OnTriggerEnter2D(Collider2D cold)
    {
        if (!isUsed)
        {
            Debug.Log("triggers to " + cold.transform.tag);
            if (cold.CompareTag("Obstacle"))
            {
                GameManager_Dash.gamePaused = true;
                obstHits++;
                if (obstHits >= 2)
                    isUsed = true;
            }
        }
    }
    private void OnMouseDrag()
    {
        if (!isDragged)
        {
            GetComponent<PlayerControl>().startInput = Input.mousePosition;
            GameManager_Dash.gamePaused = false;
            drags++;
            // Counts drag callbacks, which come every frame of a drag, so a single long drag can
            // pass 10.
            if (drags > 10)
            {
                isDragged = true;
                StartCoroutine(ShowText("Dash the green tip towards \ngreen objects", 1));
                Invoke("HideHand", 1);
                Invoke("IncreaseHelpsFinished", 2);
            }
        }
        // Unpauses on every drag, even after the drag lesson ends.
        GameManager_Dash.gamePaused = false;
    }

    private void HideHand()
    {
        hand.SetActive(false);
    }

    public void IncreaseHelpsFinished()
    {
        helpsFinished++;
    }
}
