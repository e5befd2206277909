/*
 * Destroys its own game object timeToSelfDestruct seconds after Start.
 */
using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
    public float timeToSelfDestruct;

    void Start()
    {
        Invoke("Destruct", timeToSelfDestruct);
    }

    void Destruct()
    {
        Destroy(gameObject);
    }
}
