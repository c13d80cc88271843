/*
 * Destroys whatever enters its trigger or collides with it; a collision with an object tagged
 * bonusTrigger first switches obstacles back to normal mode and raises the level.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D cold)
    {
        Debug.Log("  --Destroy   " + cold);
        Destroy(cold.gameObject); 
	}

    void OnCollisionEnter2D(Collision2D cold)
    {
        if (cold.collider.CompareTag("bonusTrigger"))
        {
            ObstaclesHandler.Instance.SetTonoralMode();
            Debug.Log("  --Normal Mode  ");
            ObstaclesHandler.Instance.IncreaseLevel();
        }

        Destroy(cold.gameObject);
    }
}
