/*
 * Scrolls the background texture with player speed and holds the static pause, mode and score
 * state. It also switches to the pause and resume pages, and setting Score pushes the new value to
 * the in-game UI.
 */
using UnityEngine;

public class GameManager_Dash : MonoBehaviour
{

    public static GameManager_Dash instance;

    [SerializeField]
    MeshRenderer rend;
    Material mat;

    [SerializeField]
    public PlayerControl player;

    [SerializeField]
    public Sprite[] playerSkins, expressions;

    public static bool gamePaused;

    public static float xLimit = 2f;
    static int score;

    public static bool isHelpLevel = true;
    public static bool isChallengeMode = false;

    float val;
    public GameObject coinEffect;

    void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        mat = rend.material;
        gamePaused = false;
        score = 0;
        // Assigning through the property also refreshes the on-screen score.
        Score = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (gamePaused)
        {
            if (player.isFailed)
            {
                // While paused after a failure, the texture scrolls backward at half the forward
                // rate per frame (0.05 against 0.1 times speed).
                val -= player.speed * .05f;
                mat.mainTextureOffset = new Vector2(0, val);
            }

        }
        else
        {
            val += player.speed * .1f;
            mat.mainTextureOffset = new Vector2(0, val);
        }
    }

    public void PauseGame()
    {
        // Keeps a second pause request from reopening page 7.
        if (gamePaused) return;

        gamePaused = true;
        UIHandler_Dash.Instance.ShowPage(7);
    }

    public void Resume()
    {
        gamePaused = false;
        UIHandler_Dash.Instance.ShowPage(1);
    }


    public static int Score
    {
        get { return score; }
        set
        {
            score = value;
            UIHandler_Dash.Instance.ShowScoreIngame(Score.ToString());
        }
    }
}
