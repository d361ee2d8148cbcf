/*
 * When the window gains or loses focus, switches the cursor mode and enables or disables every
 * behaviour on the scene's EventSystem.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseLocker : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationFocus(bool focus)
    {
        StartCoroutine(OnFocus(focus));
    }

    private IEnumerator OnFocus(bool enable)
    {
        // On regaining focus, waits one frame before restoring anything.
        if (enable)
        {
            yield return null;
        }

        // Losing focus always forces the system cursor; regaining it restores the profile's
        // choice.
        game.GameController.Instance
            .SetSystemCursor(!enable || game.GameController.Instance.Profile.IsSystemCursor);

        var eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem == null)
        {
            yield break;
        }
        foreach (var behaviour in eventSystem.GetComponents<MonoBehaviour>())
        {
            behaviour.enabled = enable;
        }
    }
}
