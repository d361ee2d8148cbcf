using Interactable;

namespace game
{
    /// <summary>
    /// Contract for a unit that can be stunned. StunMe optionally takes an interactable prefab and
    /// defaults to null.
    /// </summary>
    public interface IStun
    {
        bool CanBeStunned { get; }
        void StunMe(InteractableObject stunPrefab = null);
    }
}
