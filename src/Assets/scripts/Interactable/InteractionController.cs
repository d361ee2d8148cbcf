/*
 * Raises OnMouseLeftDownInteraction when Unity reports a mouse press on this object's collider,
 * unless IsClickAllowed is false; subclasses add conditions by overriding IsClickAllowed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Interactable
{
    public class InteractionController : MonoBehaviour
    {
        public bool IsInteractionDisabled { get; set; }
        public UnityEvent OnMouseLeftDownInteraction { get; } = new UnityEvent();

        protected virtual bool IsClickAllowed => !IsInteractionDisabled;

        private void OnMouseDown()
        {
            if (IsClickAllowed)
            {
                OnMouseLeftDownInteraction.Invoke();
            }
        }
    }
}
