/*
 * Drives the player: it climbs by speed every frame, steers left and right with arrow keys or a
 * horizontal drag, and carries one of three types shown as a rotation of 0, 120 or 240 degrees.
 * Hitting an obstacle of the same type scores it and, outside bonus mode, draws a new type;
 * hitting any other type calls Lost, which pauses the game and opens a fail page.
 * ContinueFromFail, after a rewarded video, returns the player to the fail spot behind a shielded
 * countdown. In the tutorial, collisions go to HelpColliderCheck instead, which advances
 * PlayerHelp's helpsFinished and its text.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    [SerializeField] private LineRenderer lineRend;
    [SerializeField] private Transform playerObj;
    [SerializeField] private Transform shield;
    [SerializeField] private SkinType playerType;

    [SerializeField] private TrailRenderer[] trails;
    private Vector3[] trailStartPoses = new Vector3[3];
    [SerializeField] private SpriteRenderer skin1, skin2;
    [SerializeField] private Rigidbody2D _rigidbody;
    public bool isFailed;
    private Vector3 failplace;
    /// <summary>
    /// The obstacle that ended the run; ContinueFromFail destroys it so the resumed run does not
    /// meet it again.
    /// </summary>
    private Obstacle lastObstacle;
    public int coinsEarned;
    /// <summary>
    /// Continues used in this run; Lost offers the continue page only while this is below 3.
    /// </summary>
    private int totalContinues;
    /// <summary>
    /// Static, so it keeps counting across scene reloads.
    /// </summary>
    public static int totalFails = 0;
    /// <summary>
    /// Units climbed per frame; Update adds it without deltaTime, and ObstaclesHandler divides by
    /// it to time spawns.
    /// </summary>
    public float speed;
    /// <summary>
    /// Base speed captured in Start; SetOriginalSpeed restores it after a bonus, and
    /// IncreseOrgSpeed raises it.
    /// </summary>
    private float orgSpeed;

    [SerializeField] private LineRenderer line;
    /// <summary>
    /// Z rotation for each type index; currentIndex selects the entry, and playerType is kept in
    /// step with it.
    /// </summary>
    int[] angles = { 0, 120, 240 };
    [HideInInspector] public Vector3 startInput;
    /// <summary>
    /// Horizontal mouse movement in pixels since the last frame; a positive value means leftward.
    /// </summary>
    [HideInInspector] public float dragDist;
    int currentIndex;

    private void Start()
    {
        orgSpeed = speed;
        if (!GameManager_Dash.isHelpLevel)
        {
            skin1.sprite = GameManager_Dash.instance.playerSkins[UIHandler_Dash.skinIndex];
            skin2.sprite = GameManager_Dash.instance.expressions[UIHandler_Dash.skinIndex];

        }
        else
        {
            skin1.sprite = GameManager_Dash.instance.playerSkins[0];
            skin2.sprite = GameManager_Dash.instance.expressions[0];
        }

        for (int i = 0; i < trails.Length; i++)
        {
            // Trail i takes color i of the palette chosen by skin index (palette 0 in the
            // tutorial); the end color is the same color with zero alpha, so each trail fades out.
            trails[i].startColor = GameManager_Dash.isHelpLevel ? HelpObstaclesHandler.Instance.obColors[0].colors[i] : ObstaclesHandler.Instance.obColors[UIHandler_Dash.skinIndex].colors[i];
            var color = GameManager_Dash.isHelpLevel ? HelpObstaclesHandler.Instance.obColors[0].colors[i] : ObstaclesHandler.Instance.obColors[UIHandler_Dash.skinIndex].colors[i];
            color.a = 0;
            trails[i].endColor = color;
        }
        shield.gameObject.SetActive(false);
    }

    private void OnCollisionEnter2D(Collision2D cols)
    {
        // Stops repeated handling after a loss and while paused, for example during the fail spin.
        if (GameManager_Dash.gamePaused || isFailed)
            return;

        if (GameManager_Dash.isHelpLevel)
        {
            HelpColliderCheck(cols);
            return;
        }

        if (cols.collider.CompareTag("Obstacle"))
        {
            Debug.Log(" " + cols.gameObject.GetComponent<Obstacle>().type);
            if (playerType == cols.gameObject.GetComponent<Obstacle>().type)
            {
                // In bonus mode the type stays the same, so the player can pass through a run of
                // bonus shapes.
                if (!ObstaclesHandler.Instance.bonusLevel)
                    ChangeType();
                cols.gameObject.GetComponent<Obstacle>().KillObstacle(ObstaclesHandler.Instance.bonusLevel);

                GameManager_Dash.Score++;


                if (ChallangesHandler.IsActive() && cols.gameObject.GetComponent<Obstacle>().type == ChallangesHandler.instance.collectTargetType)
                    ChallangesHandler.instance.Collect();

                SoundManager.obj.PlaySource1Clip(Random.Range(0, 4));
            }
            else
            {
                // Removing the collider stops further contacts from this obstacle while the player
                // spins.
                Destroy(cols.collider);
                lastObstacle = cols.gameObject.GetComponent<Obstacle>();
                Lost();
                SoundManager.obj.PlaySource1Clip(Random.Range(4, 7));
                SoundManager.obj.StopBgM();
            }
        }
        // Checked separately from the obstacle case: the line's sprite is swapped to glow, bonus
        // mode starts, and the line is removed.
        if (cols.collider.CompareTag("bonusTrigger"))
        {
            cols.gameObject.GetComponent<SpriteRenderer>().sprite = ObstaclesHandler.Instance.glow;
            ObstaclesHandler.Instance.StartBonusLevel();
            Destroy(cols.gameObject);
            SoundManager.obj.PlaySource1Clip(8);
        }
        // coins
        if (cols.collider.CompareTag("Coin"))
        {
            var eff = Instantiate(GameManager_Dash.instance.coinEffect, cols.transform.position, Quaternion.identity);
            Destroy(cols.gameObject);
            SoundManager.obj.PlaySource1Clip(7);
            coinsEarned++;
        }
    }

    /// <summary>
    /// Tutorial variant of the collision checks: the type test is the same, but a mistake ends the
    /// tutorial straight on page 4, and helpsFinished drives the messages.
    /// </summary>
    private void HelpColliderCheck(Collision2D cols)
    {
        if (GameManager_Dash.gamePaused || isFailed)
            return;
        if (cols.collider.CompareTag("Obstacle"))
        {
            if (playerType == cols.gameObject.GetComponent<Obstacle>().type)
            {
                ChangeHelpType();
                cols.gameObject.GetComponent<Obstacle>().KillTestObstacle(HelpObstaclesHandler.Instance.bonusLevel);

                GameManager_Dash.Score++;
                // A hit below 4 is counted twice, here and again a second later through
                // IncreaseHelpsFinished. For example, after the drag step sets it to 1, the first
                // hit makes it 2 and then 3, the second hit makes 4, and the third makes 5.
                PlayerHelp.Instance.helpsFinished++;
                Debug.Log("helps finished " + PlayerHelp.Instance.helpsFinished);
                PlayerHelp.Instance.StartCoroutine(PlayerHelp.Instance.ShowText("Voila! The tip has changed to red. \nNow dash it with red objects."));

                if (PlayerHelp.Instance.helpsFinished == 4)
                    PlayerHelp.Instance.StartCoroutine(PlayerHelp.Instance.ShowText("You have got it! \nKeep playing to score the highest. \nWatch out for some tricky obstacles."));
                else if (PlayerHelp.Instance.helpsFinished == 5)
                {
                    PlayerHelp.Instance.StartCoroutine(PlayerHelp.Instance.ShowText("Tutorial complete!"));
                    // Records in PlayerPrefs that the tutorial has been shown.
                    PlayerPrefs.SetInt(GameEnums.helpShowed, 1);
                }
                else if (PlayerHelp.Instance.helpsFinished > 5)
                    PlayerHelp.Instance.StartCoroutine(PlayerHelp.Instance.ShowText(string.Empty));
                else
                    PlayerHelp.Instance.Invoke("IncreaseHelpsFinished", 1);

            }
            else
            {
                Destroy(cols.collider);
                Debug.Log("Help completed");
                lastObstacle = cols.gameObject.GetComponent<Obstacle>();
                // A tutorial mistake removes PlayerHelp and goes to page 4 with no continue
                // offered.
                Destroy(GetComponent<PlayerHelp>());
                failplace = transform.position;
                UIHandler_Dash.Instance.Invoke("Fail", 2);
                UIHandler_Dash.Instance.ShowPage(4, 2);
                GameManager_Dash.gamePaused = true;
                _rigidbody.constraints = RigidbodyConstraints2D.None;
                _rigidbody.AddTorque(10, ForceMode2D.Force);
                isFailed = true;
                Handheld.Vibrate();
            }
        }
        if (cols.collider.CompareTag("bonusTrigger"))
        {
            cols.gameObject.GetComponent<SpriteRenderer>().sprite = ObstaclesHandler.Instance.glow;
            ObstaclesHandler.Instance.StartBonusLevel();
            Destroy(cols.gameObject);
        }
        // coins
        if (cols.collider.CompareTag("Coin"))
        {
            var eff = Instantiate(GameManager_Dash.instance.coinEffect, cols.transform.position, Quaternion.identity);
            Destroy(cols.gameObject);
        }
    }

    /// <summary>
    /// Freezes the run where it failed: saves failplace for a continue, pauses the game, schedules
    /// UIHandler_Dash.Fail after 2 seconds, and frees the body's constraints and adds torque so it
    /// spins.
    /// </summary>
    private void Lost()
    {
        Debug.Log("LOST");
        failplace = transform.position;
        GameManager_Dash.gamePaused = true;

        // Page 2 is shown while fewer than three continues have been used; from the third continue
        // on, page 4 is shown.
        if (totalContinues < 3)
        {
            UIHandler_Dash.Instance.ShowPage(2, 2);
            UIHandler_Dash.Instance.Invoke("Fail", 2);
        }
        else
        {
            UIHandler_Dash.Instance.Invoke("Fail", 2);
            UIHandler_Dash.Instance.ShowPage(4, 2);
        }
        totalFails++;
        _rigidbody.constraints = RigidbodyConstraints2D.None;
        _rigidbody.AddTorque(10, ForceMode2D.Force);
        isFailed = true;
        Handheld.Vibrate();
    }

    /// <summary>
    /// Stops the pending Fail call and the UI timer without restoring the run.
    /// </summary>
    public void CancelGame()
    {
        UIHandler_Dash.Instance.CancelInvoke("Fail");
        UIHandler_Dash.Instance.cancelTimer();
    }

    /// <summary>
    /// The work runs inside the rewarded-video callback: it ends the fail state, refreezes the body
    /// upright, and moves the player back to the fail height at x 0.
    /// </summary>
    public void ContinueFromFail()
    {
        AdManager.instance.ShowRewardVideoWithCallback((bool result) =>
        {
            totalContinues++;
            UIHandler_Dash.Instance.CancelInvoke("Fail");

            UIHandler_Dash.Instance.cancelTimer();
            Destroy(lastObstacle.gameObject);
            UIHandler_Dash.Instance.ShowPage(1);

            // FreezeAll keeps physics from moving the body again; Update moves it through the
            // transform only.
            _rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
            _rigidbody.rotation = 0;
            isFailed = false;
            transform.position = failplace;
            StartCoroutine(countDown());

            // Clears any drag left over from before the loss, so the resumed run starts centered
            // and still.
            dragDist = 0;
            transform.position = new Vector3(0, transform.position.y, transform.position.z);
        });


    }


    /// <summary>
    /// Unpauses at once, but makes the collider a trigger and shows the shield while 3, 2, 1 is
    /// displayed, so obstacles pass through without collision callbacks; at GO the collider is
    /// solid again.
    /// </summary>
    private System.Collections.IEnumerator countDown()
    {
        GameManager_Dash.gamePaused = false;
        shield.gameObject.SetActive(true);
        GetComponent<Collider2D>().isTrigger = true;
        UIHandler_Dash.Instance.ShowScoreIngame("3");
        yield return new WaitForSeconds(1);
        UIHandler_Dash.Instance.ShowScoreIngame("2");
        yield return new WaitForSeconds(1);
        UIHandler_Dash.Instance.ShowScoreIngame("1");
        yield return new WaitForSeconds(1);
        UIHandler_Dash.Instance.ShowScoreIngame("GO");
        GetComponent<Collider2D>().isTrigger = false;
        shield.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        UIHandler_Dash.Instance.ShowScoreIngame(string.Empty);
        // Clears the label, then puts the live score back in it.
        UIHandler_Dash.Instance.ShowScoreIngame(GameManager_Dash.Score.ToString());
    }
    private void Update()
    {
        if (GameManager_Dash.gamePaused)
            return;

        // Arrow keys move the player 0.1 units per frame, not scaled by deltaTime.
        if (Input.GetKey(KeyCode.RightArrow))
        {
            transform.position += Vector3.right * 0.1f;
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            transform.position -= Vector3.right * 0.1f;
        }

        // Both up and down draw a new type the same way.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            ChangeType();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            ChangeType();
        }
        // Keeps the line's second point on the player.
        line.SetPosition(1, transform.position);
        // Eases the body toward the type's angle, closing about 7·deltaTime of the gap each frame.
        playerObj.transform.eulerAngles = Vector3.Lerp(playerObj.transform.eulerAngles, new Vector3(0, 0, angles[currentIndex]), Time.deltaTime * 7f);

        if (Input.GetMouseButtonDown(0))
        {
            startInput = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            // Last frame's x minus this frame's x, after which the current position becomes the
            // new reference; for example, a 50-pixel move to the right gives -50.
            dragDist = startInput.x - Input.mousePosition.x;
            startInput = Input.mousePosition;
        }
        // Press frames and frames with no touch get a zero drag, so neither a new touch nor a
        // released one carries over the previous touch's movement.
        if (Input.GetMouseButtonDown(0) || !Input.GetMouseButton(0))
        {
            dragDist = 0;
        }
        if (dragDist != 0)
        {
            // Scale of 0.008 units per pixel, so -50 pixels moves the player 0.4 units right.
            transform.position -= Vector3.right * (dragDist * 0.008f);
        }
        transform.position += Vector3.up * speed;

        // Keeps x within ±xLimit, the same range obstacles spawn in, and keeps z at 0.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, -GameManager_Dash.xLimit, GameManager_Dash.xLimit), transform.position.y, 0);
    }



    /// <summary>
    /// From index 0 or 1, a new index is drawn uniformly from 0 to 2, so the type may repeat; from
    /// 2 it always returns to 0.
    /// </summary>
    private void ChangeType()
    {

        if (currentIndex < angles.Length - 1)
            currentIndex = Random.Range(0, angles.Length);
        else
            currentIndex = 0;

        if (currentIndex == 0)
        {
            playerType = SkinType.type1;
        }

        if (currentIndex == 1)
        {
            playerType = SkinType.type2;
        }

        if (currentIndex == 2)
        {
            playerType = SkinType.type3;
        }

        // In the tutorial, the obstacles' skins are refreshed after the type changes.
        if (GameManager_Dash.isHelpLevel)
            HelpObstaclesHandler.Instance.ResetAllObstacleSkins();

    }

    /// <summary>
    /// Steps the index from 0 to 1 to 2, and from 2 back to 0.
    /// </summary>
    private void ChangeHelpType()
    {
        if (currentIndex < 2)
            currentIndex++;
        else if (currentIndex < angles.Length - 1)
            currentIndex = Random.Range(0, angles.Length);
        else
            currentIndex = 0;

        if (currentIndex == 0)
        {
            playerType = SkinType.type1;
        }

        if (currentIndex == 1)
        {
            playerType = SkinType.type2;
        }

        if (currentIndex == 2)
        {
            playerType = SkinType.type3;
        }
        Debug.Log("currentIndex" + currentIndex);

        // Up to the fourth lesson, every obstacle is cleared after a correct hit.
        if (PlayerHelp.Instance.helpsFinished <= 4)
        {
            var obj = FindObjectsOfType<Obstacle>();
            foreach (var ob in obj)
            {
                Destroy(ob.gameObject);
            }
        }

    }

    /// <summary>
    /// ObstaclesHandler passes this to SetSkin on each bonus shape.
    /// </summary>
    public int GetIndex()
    {
        return currentIndex;
    }
    /// <summary>
    /// Changes only the base value; speed itself changes when SetOriginalSpeed next copies it.
    /// </summary>
    public void IncreseOrgSpeed(float val)
    {
        orgSpeed += val;
    }
    public void SetOriginalSpeed()
    {
        speed = orgSpeed;
    }
}
