using UnityEngine;

public class FlyObj : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnBecameInvisible()
    {
        
    }
}
