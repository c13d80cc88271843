using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    [SerializeField]
    private float duration = 5f;

    // Use this for initialization
    void Start()
    {
        // The object removes itself this many seconds after it first becomes active, whatever
        // happens in between.
        Destroy(gameObject, duration);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
