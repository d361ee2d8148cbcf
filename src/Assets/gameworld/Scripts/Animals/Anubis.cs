/*
 * A component whose Start and Update are empty, so it adds no behavior to its object.
 */
using UnityEngine;

public class Anubis : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
