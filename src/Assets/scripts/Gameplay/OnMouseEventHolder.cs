/*
 * Forwards Unity's mouse callbacks for this object's collider to UnityEvents assigned in the
 * inspector. There is one event each for down, up, enter and exit.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnMouseEventHolder : MonoBehaviour
{
    [SerializeField]
    private UnityEvent OnMouseDownEvent = new UnityEvent();
    [SerializeField]
    private UnityEvent OnMouseUpEvent = new UnityEvent();
    [SerializeField]
    private UnityEvent OnMouseEnterEvent = new UnityEvent();
    [SerializeField]
    private UnityEvent OnMouseExitEvent = new UnityEvent();

    void OnMouseDown()
    {
        OnMouseDownEvent.Invoke();
    }

    void OnMouseUp()
    {
        OnMouseUpEvent.Invoke();
    }

    void OnMouseEnter()
    {
        OnMouseEnterEvent.Invoke();
    }

    void OnMouseExit()
    {
        OnMouseExitEvent.Invoke();
    }
}
