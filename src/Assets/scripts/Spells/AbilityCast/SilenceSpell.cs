/*
 * Blocks player interaction with every altar by setting both interaction flags and blocking its
 * indicator; Disable undoes all three.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;

namespace game
{
    public class SilenceSpell : MonoBehaviour
    {
        private List<InteractableObject> _altars;
        
        public void Enable()
        {
            _altars = CLevelController.Instance.QueryInteractableObjectsByTag("altar", true);
            foreach (var a in _altars)
            {
                a.MouseEvents.IsInteractionDisabled = true;
                a.MouseEvents.InteractionLock = true;
                // Each altar needs an AltarIndicator child, or this throws midway and leaves
                // earlier altars blocked.
                a.GetComponentInChildren<AltarIndicator>().Block();
            }
        }

        public void Disable()
        {
            // Re-queries instead of reusing the list from Enable, so the altars found now are
            // unblocked even if Enable never ran.
            _altars = CLevelController.Instance.QueryInteractableObjectsByTag("altar", true);
            foreach (var a in _altars)
            {
                a.MouseEvents.InteractionLock = false;
                a.MouseEvents.IsInteractionDisabled = false;
                a.GetComponentInChildren<AltarIndicator>().Unblock();
            }
        }
    }
}
