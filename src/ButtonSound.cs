using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Requires a Button on this GameObject; without one, Start throws.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // SoundManager.obj must be assigned before the first click.
            SoundManager.obj.PlaySource3Clip(1,0," no char sound"); // Clip 1 ist nr character clip
        }
        );
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
