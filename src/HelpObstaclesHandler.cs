/*
 * Spawns obstacles for the tutorial run. Each interval it places a random shape from one randomly
 * chosen set 20 units above the camera, gives it a motion based on level and a colour based on
 * tutorial progress, then recomputes the spacing from player speed. ResetAllObstacleSkins waits
 * 0.1 seconds, recolours every Obstacle in the scene to the player's index, and unpauses the game.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class HelpObstaclesHandler : MonoBehaviour
{

    [SerializeField]
    private float interval = 2;
    [SerializeField]
    private float bonusInterval = 1;
    [SerializeField]
    private ShapeSet[] _shapeSets;
    [SerializeField]
    private Transform cameraTransform;
    [SerializeField]
    private PlayerControl player;
    public ObstacleColors[] obColors;
    public static HelpObstaclesHandler Instance;

    int shapeSetIndex;

    [SerializeField]
    private float _clock;

    bool PauseCreation = false;
    [HideInInspector]
    public bool bonusLevel = false;

    float obstacleSpace = .08f;
    int obstaclesCreated;

    int[] levelsCount = new int[] { 20, 30, 30, 40, 40, 50, 50, 55, 55, 60, 60, 60, 60, 60, 60 };
    float[] levelMaxSizes = new float[] { 1.5f, 1.8f, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
    public int level = 0;
    float maxSize;
    int obsCreated;
    int hits = 0;

    [SerializeField]
    UnityEngine.UI.Image helpComplete;

    void Awake()
    {
        Instance = this;

        shapeSetIndex = Random.Range(0, _shapeSets.Length);

        UIHandler_Dash.Instance.ShowScoreIngame("HELP");

    }


    // Update is called once per frame
    void Update()
    {
        if (GameManager_Dash.gamePaused || PauseCreation) return;



        if (!bonusLevel)
        {
            _clock += Time.deltaTime;

            if (_clock >= interval)
            {
                _clock = 0;
                CreateObstacle();
                // Interval is 0.08 / speed, so faster play spawns more often; e.g. at speed 0.04
                // there is one obstacle every 2 seconds.
                interval = obstacleSpace / player.speed;
            }
        }
    }

    private void CreateObstacle()
    {
        Vector3 pos = new Vector3(Random.Range(-GameManager_Dash.xLimit, GameManager_Dash.xLimit), cameraTransform.position.y + 20f, 0);

        Obstacle tempObstacle = Instantiate(
            _shapeSets[shapeSetIndex].allShapes[Random.Range(0, _shapeSets[shapeSetIndex].allShapes.Length)],
            pos,
            Quaternion.identity);

        // Level 0 gets no motion; levels 1 and 4 rotate, 2 and 5 pulse in scale, and 3 and above
        // slide in sideways.
        if (level == 1 || level == 4)
            tempObstacle.rotate = true;
        else if (level == 2 || level == 5)
            tempObstacle.loopScale = true;
        else if (level == 3 || level >= 6)
            tempObstacle.loopMove = true;

        // Only obstacles near the edges (|x| > 1.2) may grow to the level's maximum size; central
        // ones stay between 0.7 and 1.
        if (pos.x < -1.2f || pos.x > 1.2f)
            maxSize = levelMaxSizes[level];
        else
            maxSize = 1f;

        tempObstacle.transform.localScale = Vector3.one * Random.Range(.7f, maxSize);

        tempObstacle.transform.eulerAngles = Vector3.forward * Random.Range(0, 45);

        int temp = Random.Range(0, 3);

        // Up to four finished help stages, every obstacle matches the player's colour; after that
        // each gets a random colour from 0 to 2.
        if (PlayerHelp.Instance.helpsFinished <= 4)
        {
            tempObstacle.SetHelpSkin(player.GetIndex());
        }
        else
        {
            tempObstacle.SetHelpSkin(temp);
        }

        // At help stages 0 and 2 the new obstacle is destroyed at once, but obsCreated still
        // counts it.
        if (PlayerHelp.Instance.helpsFinished == 0 || PlayerHelp.Instance.helpsFinished == 2)
            Destroy(tempObstacle.gameObject);

        
            obsCreated++;
        // The first spawn triggers the welcome text and the hand prompt.
        if (obsCreated == 1)
        {
            FindObjectOfType<PlayerHelp>().StartCoroutine(FindObjectOfType<PlayerHelp>().ShowText("Welcome to Color Dash!\nSwipe to move your arrow.", 0));
            FindObjectOfType<PlayerHelp>().hand.SetActive(true);
        }

    }

    public void ResetAllObstacleSkins()
    {
        Debug.Log("ResetAllObs Skins");

        hits++;

        StartCoroutine(Reset());
    }

    IEnumerator Reset()
    {
        yield return new WaitForSeconds(.1f);

        Obstacle[] obs = FindObjectsOfType<Obstacle>();

        foreach (Obstacle ob in obs)
        {
            ob.SetHelpSkin(player.GetIndex());
        }

        // The game resumes only after the recolour delay.
        GameManager_Dash.gamePaused = false;
    }

    void HelpCompleted()
    {
        Destroy(player.GetComponent<PlayerHelp>());
        UIHandler_Dash.Instance.ShowPage(4, 2);
        UIHandler_Dash.Instance.ShowScores();

        UIHandler_Dash.Instance.countdown.enabled = true;
        UIHandler_Dash.Instance.countdown.text = "HELP COMPLETED";

        helpComplete.enabled = true;
        helpComplete.DOFade(0, 1).From().SetLoops(3, LoopType.Yoyo);
    }

}
