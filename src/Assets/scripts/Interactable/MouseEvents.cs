/*
 * Adds hover events to InteractionController: mouse enter and exit are forwarded as events, and a
 * click also needs InteractionLock to be false besides interaction not being disabled.
 */
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class MouseEvents : InteractionController, IMouseEvents
    {
        public bool InteractionLock { get; set; }
        public UnityEvent OnMouseEnterInteraction { get; } = new UnityEvent();
        public UnityEvent OnMouseExitInteraction { get; } = new UnityEvent();

        protected override bool IsClickAllowed => base.IsClickAllowed && !InteractionLock;

        private void OnMouseEnter()
        {
            OnMouseEnterInteraction.Invoke();
        }

        private void OnMouseExit()
        {
            OnMouseExitInteraction.Invoke();
        }
    }
}
