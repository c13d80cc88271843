/*
 * Spawns the run's obstacles and coins above the camera on a timer, and runs the bonus stretch
 * that follows a bonus line. In normal mode Update calls CreateObstacle each interval, and that
 * interval is recomputed from the player's speed; after a level-dependent count a bonus line is
 * placed and PauseCreation halts spawning. The player's contact with that line calls
 * StartBonusLevel, which triples speed and switches Update to CreateBonusObstacles. After ten
 * bonus shapes the speed is restored, and SetTonoralMode clears every obstacle and resumes normal
 * spawning. Other classes reach bonusLevel, glow and obColors through the static Instance.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class ObstacleColors
{
    public Color[] colors;
}

[System.Serializable]
public class ShapeSet
{
    public Obstacle[] allShapes;
    public Obstacle bonusShape;
}

public class ObstaclesHandler : MonoBehaviour
{

    [SerializeField] private ShapeSet[] _shapeSets;
    [SerializeField] private GameObject bonusLine, coin;
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private PlayerControl player;
    public ObstacleColors[] obColors;
    public Sprite glow;
    public static ObstaclesHandler Instance;

    /// <summary>
    /// Chosen once in Awake, so every obstacle in the session, normal or bonus, comes from the same
    /// set.
    /// </summary>
    private int shapeSetIndex;
    /// <summary>
    /// Indexed by level, so these tables cap how far level can climb: IncreaseLevel stops it at the
    /// last entry (index 14).
    /// </summary>
    int[] levelsCount = { 20, 30, 30, 40, 40, 50, 50, 55, 55, 60, 60, 60, 60, 60, 60 };
    /// <summary>
    /// Largest random scale for obstacles spawned near the sides at each level; obstacles near the
    /// center are capped at 1 instead.
    /// </summary>
    float[] levelMaxSizes = { 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

    /// <summary>
    /// _clock accumulates frame time and is zeroed on each spawn; interval and bonusInterval start
    /// at 2 and 1 seconds and are recomputed from the player's speed after every spawn.
    /// </summary>
    [SerializeField] private float _clock, interval = 2, bonusInterval = 1;
    [HideInInspector] public bool bonusLevel;
    public bool PauseCreation;
    /// <summary>
    /// Divided by the per-frame speed to give seconds between spawns; StartBonusLevel shrinks it by
    /// 0.01 on early levels.
    /// </summary>
    private float obstacleSpace = 0.08f;
    private int obstaclesCreated, bObstaclesCreated;
    public int level;
    float maxSize;

    /// <summary>
    /// Drawn again on every level change, so one motion kind applies to all obstacles of a level.
    /// </summary>
    float firstLvlRandVal;

    private void Awake()
    {
        Instance = this;
        shapeSetIndex = Random.Range(0, _shapeSets.Length);
        firstLvlRandVal = Random.value;

        Debug.Log(" isChallengeMode " + GameManager_Dash.isChallengeMode);
        if (GameManager_Dash.isChallengeMode)
        {
            Debug.Log("   disable level text  ");
            UIHandler_Dash.Instance.levelTxt.gameObject.SetActive(false);
        }
    }
    private void Update()
    {
        // Spawning also stops during the wait for the bonus line, because PauseCreation stays set
        // until StartBonusLevel clears it.
        if (GameManager_Dash.gamePaused || PauseCreation)
            return;

        if (!bonusLevel)
        {
            _clock += Time.deltaTime;


            if (_clock >= interval)
            {
                _clock = 0;
                CreateObstacle();
                // For example, obstacleSpace 0.08 and speed 0.04 give 2 seconds; at a steady frame
                // rate the distance between obstacles then depends on obstacleSpace, not on speed.
                interval = obstacleSpace / player.speed;
            }
        }
        else
        {
            _clock += Time.deltaTime;

            if (_clock >= bonusInterval)
            {
                _clock = 0;
                CreateBonusObstacles();
                // After the first bonus spawn the gap is 0.015 / speed, for example 0.125 seconds
                // at a tripled speed of 0.12.
                bonusInterval = (0.015f) / player.speed;
            }
        }
    }

    private void CreateObstacle()
    {
        Debug.Log("Create Obstacle");
        // get left right x randomness
        Vector3 spawnPos = new Vector3(Random.Range(-GameManager_Dash.xLimit, GameManager_Dash.xLimit), cameraTransform.position.y + 10, 0);
        // spawn obs at spawn pos
        var obstacle = Instantiate(_shapeSets[shapeSetIndex].allShapes[Random.Range(0, _shapeSets[shapeSetIndex].allShapes.Length)], spawnPos, Quaternion.identity);


        // Bands of firstLvlRandVal pick the motion: below 0.2 loopMove, then loopScale up to 0.35,
        // rotate up to 0.5, loopMoveY up to 0.65 and crossMove up to 0.85; 0.85 and above sets no
        // motion flag.
        if (level >= 0)
        {
            if (firstLvlRandVal < 0.2f)
                obstacle.loopMove = true;
            else if (firstLvlRandVal >= 0.2f && firstLvlRandVal < 0.35f)
                obstacle.loopScale = true;
            else if (firstLvlRandVal >= 0.35f && firstLvlRandVal < 0.50f)
                obstacle.rotate = true;
            else if (firstLvlRandVal >= 0.50f && firstLvlRandVal < 0.65f)
                obstacle.loopMoveY = true;
            else if (firstLvlRandVal >= 0.65f && firstLvlRandVal < 0.85f)
                obstacle.crossMove = true;
        }
        // Only obstacles more than 1.2 from the center may grow to the level's max size; central
        // ones get Random.Range(0.7, 1).
        if (spawnPos.x < -1.2f || spawnPos.x > 1.2f)
            maxSize = levelMaxSizes[level];
        else
            maxSize = 1;

        obstacle.transform.localScale = Vector3.one * Random.Range(0.7f, maxSize);

        // The int overload returns a whole-degree tilt from 0 to 44.
        obstacle.transform.eulerAngles = Vector3.forward * Random.Range(0, 45);
        int skinIndex = Random.Range(0, 3); //as 3 skins of obstacles
        obstacle.SetSkin(skinIndex);

        obstaclesCreated++;

        // place bonus line 
        if (obstaclesCreated >= Random.Range(levelsCount[level], levelsCount[level] + 20))
        {
            // The threshold is redrawn on each call from [levelsCount, levelsCount + 20): for
            // example 20 to 39 at level 0, so the line comes no earlier than the 20th obstacle and
            // no later than the 39th.
            Vector3 spawnPosLine = spawnPos;
            spawnPosLine.x = Random.Range(-GameManager_Dash.xLimit, GameManager_Dash.xLimit);
            spawnPosLine.y += 5;
            GameObject line = Instantiate(bonusLine, spawnPosLine, Quaternion.identity);
            // Halts spawning until the player reaches the line and StartBonusLevel resumes it.
            PauseCreation = true;
        }

        // place coins
        if (obstaclesCreated % 4 == 0)
        {
            // Coins start 5 units above the obstacle, and each one is stacked 0.55 higher than the
            // last.
            Vector3 spawnPos2 = spawnPos;
            spawnPos2.y += 5;
            spawnPos2.z = 0.1f;

            // Coins go on the side opposite the obstacle: a left obstacle puts them at x 1.5, a
            // right one at -1.5, and a central one on a random side at ±1.7.
            if (spawnPos.x <= -1.2f)
            {
                for (int i = 0; i < Random.Range(3, 6); i++)
                {
                    spawnPos2.x = 1.5f;
                    spawnPos2.y += .55f;
                    GameObject coinInt = Instantiate(coin, spawnPos2, Quaternion.identity);
                }
            }
            else if (spawnPos.x >= 1.2f)
            {
                for (int i = 0; i < Random.Range(3, 6); i++)
                {
                    spawnPos2.x = -1.5f;
                    spawnPos2.y += .55f;
                    GameObject coinInt = Instantiate(coin, spawnPos2, Quaternion.identity);
                }
            }
            else
            {
                if (Random.value > 0.5f)
                {
                    for (int i = 0; i < Random.Range(3, 6); i++)
                    {
                        spawnPos2.x = 1.7f;
                        spawnPos2.y += .55f;
                        GameObject coinInt = Instantiate(coin, spawnPos2, Quaternion.identity);
                    }

                }
                else
                {
                    for (int i = 0; i < Random.Range(3, 6); i++)
                    {
                        spawnPos2.x = -1.7f;
                        spawnPos2.y += .55f;
                        GameObject coinInt = Instantiate(coin, spawnPos2, Quaternion.identity);
                    }
                }
            }
        }
    }
    public void StartBonusLevel()
    {
        bonusLevel = true;
        Debug.Log(" bonus level" + level);
        // SetOriginalSpeed undoes the tripled speed when the bonus ends.
        player.speed *= 3;
        obstaclesCreated = 0;

        // The level rises before the check below, so the tightening applies when the new level is
        // 1 or 2.
        IncreaseLevel();

        if (level < 3)
        {
            // Shorter spawn gaps and a higher base speed, both of which persist after the bonus.
            obstacleSpace -= 0.01f;
            player.IncreseOrgSpeed(0.01f);
        }
        PauseCreation = false;
        Camera.main.DOShakePosition(1f, 10, 20, 120, true);
    }

    public void IncreaseLevel()
    {
        level = Mathf.Clamp(level + 1, 0, levelsCount.Length - 1);
        firstLvlRandVal = Random.value;
    }
    private void CreateBonusObstacles()
    {
        // Ten bonus shapes end the stretch; cleanup is delayed by one second through
        // SetTonoralMode.
        if (bObstaclesCreated >= 10)
        {
            player.SetOriginalSpeed();
            Invoke("SetTonoralMode", 1f);
            return;
        }

        Vector3 spawnPos = new Vector3(0, cameraTransform.position.y + 5, 0);
        var obstacle = Instantiate(_shapeSets[shapeSetIndex].bonusShape, spawnPos, Quaternion.identity);
        obstacle.transform.localScale = new Vector3(4, 1, 1);
        obstacle.transform.eulerAngles = Vector3.forward * Random.Range(0, 30);
        // The skin follows the player's current type index.
        obstacle.SetSkin(player.GetIndex());


        bObstaclesCreated++;
    }

    public void SetTonoralMode()
    {
        // Removes every Obstacle in the scene, leftover bonus shapes included, before normal
        // spawning restarts from a zeroed count.
        var obj = FindObjectsOfType<Obstacle>();
        bonusLevel = false;
        foreach (var ob in obj)
        {
            Destroy(ob.gameObject);
        }

        bObstaclesCreated = 0;
        obstaclesCreated = 0;
        PauseCreation = false;
    }

}
