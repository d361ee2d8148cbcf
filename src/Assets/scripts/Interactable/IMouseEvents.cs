/*
 * Exposes hover enter and exit events for mouse interaction.
 */
using UnityEngine.Events;

namespace Interactable
{
    public interface IMouseEvents
    {
        UnityEvent OnMouseEnterInteraction { get; }
        UnityEvent OnMouseExitInteraction { get; }
    }
}
