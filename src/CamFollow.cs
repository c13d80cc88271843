/*
 * Keeps the camera centred horizontally and 0.8 units above the followed transform, and slowly
 * zooms in while the player has failed.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
    Camera thisCam;
    public Transform player;
    [SerializeField]
    PlayerControl _playerControl;
    public bool isLost;

    // Use this for initialization
    void Start()
    {
        thisCam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {

        if (player == null) return;

        transform.position = Vector3.Lerp(transform.position, player.position + Vector3.back * 10, Time.deltaTime * 3);
        // This overrides the lerped position: x is pinned to 0 by the zero-width clamp, and y
        // tracks the player exactly, 0.8 units above.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, 0f, 0f), player.position.y + 0.8f, -10);

        if (_playerControl.isFailed)
        {
            thisCam.orthographicSize -= Time.deltaTime;
            // Shrinks by one unit per second, from 4 down to a floor of 3.
            thisCam.orthographicSize = Mathf.Clamp(thisCam.orthographicSize, 3f, 4f);
        }
        else
        {
            thisCam.orthographicSize = 4f;
        }

    }
}
