using UnityEngine;

public class Destroyself : MonoBehaviour
{
    private float waitTime = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        // Removes this object 0.5 seconds after its first frame.
        Destroy(gameObject, waitTime);
    }
}
