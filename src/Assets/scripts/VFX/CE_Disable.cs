/*
 * Deactivates its object on Awake when the game is in collector mode.
 */
using game;
using UnityEngine;

public class CE_Disable : MonoBehaviour
{
    void Awake()
    {
        if (GameController.Instance.IsCollectorMode)
        {
            gameObject.SetActive(false);
        }
    }
}
