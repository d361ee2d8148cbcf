/*
 * Deactivates its object on Awake unless the game is in collector mode.
 */
using game;
using UnityEngine;

public class SE_Disable : MonoBehaviour
{
    void Awake()
    {
        if (!GameController.Instance.IsCollectorMode)
            gameObject.SetActive(false);
    }
}
