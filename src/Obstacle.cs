/*
 * An obstacle shape with two child sprites. Awake caches the first two children and picks a random
 * spin direction, and Start plays DOTween entrance or looping motions chosen by flags a spawner
 * sets between Instantiate and Start. SetSkin and SetHelpSkin map an index from 0 to 2 to a
 * SkinType and tint the obstacle and both children. KillObstacle and KillTestObstacle spawn a
 * particle burst in that colour before destroying the object.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class Obstacle : MonoBehaviour
{

    [SerializeField]
    private ParticleSystem effect;
    [SerializeField]
    private ParticleSystem effect2;

    public SkinType type;

    bool rotationClockwise;
    float rotationSpeed;

    public bool rotate;
    public bool loopScale;
    public bool loopMove;
    public bool loopMoveY;
    public bool crossMove;

    /// <summary>
    /// Holds only the first two children, so the prefab needs at least two, and any further
    /// children are not tinted.
    /// </summary>
    Transform[] child = new Transform[2];

    int colorIndex;

    void Awake()
    {
        child[0] = transform.GetChild(0);
        child[1] = transform.GetChild(1);

        rotationClockwise = UnityEngine.Random.value > .5f ? true : false;
        // The spin is a fixed 0.4 degrees per frame, not scaled by deltaTime, so at 60 frames per
        // second it turns about 24 degrees per second.
        rotationSpeed = rotationClockwise ? 0.4f : -0.4f;
    }

    // Use this for initialization
    void Start()
    {
        if (loopMove)
        {
            // From() starts the tween at the opposite edge and ends at the spawn point; e.g. an
            // obstacle spawned at x = -1 slides in from x = 2.
            if (transform.position.x < 0)
                transform.DOMoveX(GameManager_Dash.xLimit, 2).From();
            else
                transform.DOMoveX(-GameManager_Dash.xLimit, 2).From();
        }

        if (loopScale)
            transform.DOScale(1.5f, 2).SetLoops(10, LoopType.Yoyo).From();

        if (loopMoveY)
            transform.DOMoveY(transform.position.y - 5, 2).SetLoops(10, LoopType.Yoyo).From();

        if (crossMove)
        {
            if (transform.position.x < 0)
                transform.DOMove(new Vector3(GameManager_Dash.xLimit, transform.position.y - 3, transform.position.z), 2).SetLoops(10, LoopType.Yoyo).From();
            else
                transform.DOMove(new Vector3(-GameManager_Dash.xLimit, transform.position.y - 3, transform.position.z), 2).SetLoops(10, LoopType.Yoyo).From();
        }
    }

    public void SetSkin(int val)
    {
        colorIndex = val;
        if (val == 0)
        {          
            type = SkinType.type1;
        }
        else if (val == 1)
        {
            type = SkinType.type2;
           
        }
        else if (val == 2)
        {
            type = SkinType.type3;
           
        }
        // The colour comes from the palette of the currently selected skin, while SetHelpSkin
        // always uses palette 0.
        GetComponent<SpriteRenderer>().color = ObstaclesHandler.Instance.obColors[UIHandler_Dash.skinIndex].colors[val];
        foreach (Transform tr in child)
        {
            tr.GetComponent<SpriteRenderer>().color = ObstaclesHandler.Instance.obColors[UIHandler_Dash.skinIndex].colors[val];
        }
    }

    public void SetHelpSkin(int val)
    {
        colorIndex = val;
        if (val == 0)
        {
            type = SkinType.type1;
        }
        else if (val == 1)
        {
            type = SkinType.type2;

        }
        else if (val == 2)
        {
            type = SkinType.type3;

        }
        GetComponent<SpriteRenderer>().color = HelpObstaclesHandler.Instance.obColors[0].colors[val];
        foreach (Transform tr in child)
        {
            tr.GetComponent<SpriteRenderer>().color = HelpObstaclesHandler.Instance.obColors[0].colors[val];
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (rotate)
        {
            transform.Rotate(Vector3.forward * rotationSpeed);
        }
    }
   

    public void KillObstacle(bool isBooster)
    {
        // The effect spawns 5 units nearer the camera at z = -10, and every nested particle system
        // takes the obstacle's colour.
        ParticleSystem go = Instantiate(isBooster ? effect2 : effect, transform.position - Vector3.forward * 5, Quaternion.identity) as ParticleSystem;
        ParticleSystem[] parts = go.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in parts)
        {
            ParticleSystem.MainModule main = particle.main;
            main.startColor = ObstaclesHandler.Instance.obColors[UIHandler_Dash.skinIndex].colors[colorIndex];
        }
        Destroy(this.gameObject);
    }

    public void KillTestObstacle(bool isBooster)
    {
        ParticleSystem go = Instantiate(isBooster ? effect2 : effect, transform.position - Vector3.forward * 5, Quaternion.identity) as ParticleSystem;
        ParticleSystem[] parts = go.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in parts)
        {
            ParticleSystem.MainModule main = particle.main;
            main.startColor = HelpObstaclesHandler.Instance.obColors[0].colors[colorIndex];
        }
        Destroy(this.gameObject);
    }
}
