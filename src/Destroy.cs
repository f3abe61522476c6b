using UnityEngine;

/***Destroys the game object after a period of time***/
public class Destroy : MonoBehaviour
{
    public float waitTime;

    /***Destroys gameobject after the timer***/    
    void Start()
    {
        // A waitTime of zero still waits until the next Invoke check before destroying.
        Invoke("DestroyTime", waitTime);
    }

    /***Destroys gameobject after the timer***/
    void DestroyTime()
    {
        Destroy(gameObject);
    }
}
