/*
 * Invokes onComplete when DecCounter has lowered countToDone to zero or below, and again on every
 * later call. Complete fires it directly.
 */
using UnityEngine;
using UnityEngine.Events;

public class MultipleManualEventTrigger : MonoBehaviour
{
    [SerializeField] private UnityEvent onComplete = new UnityEvent();
    [SerializeField] private int countToDone;

    public void DecCounter()
    {
        countToDone--;
        if (countToDone <= 0)
        {
            Complete();
        }
    }

    public void Complete()
    {
        onComplete.Invoke();
    }
}
