/*
 * Activates the child named "bg_3d" when this object starts.
 */
using UnityEngine;

public class BG : MonoBehaviour
{
    void Start()
    {
        transform.Find("bg_3d").gameObject.SetActive(true);
    }
}
