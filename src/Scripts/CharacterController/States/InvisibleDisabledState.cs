/*
 * Hides a character and blocks interaction with it while this state is active. Entering stops
 * movement, clears IsVisible and disables the InteractionController and collider if they are
 * present. Exiting sets IsVisible to true and re-enables both, whatever their values were before
 * entering.
 */
using Interactable;

namespace game
{
    public class InvisibleDisabledState : BaseState
    {
        private readonly CharacterController _character;

        public InvisibleDisabledState(CharacterController character)
        {
            _character = character;
        }

        public override void OnStateEnter()
        {
            _character.StopMoving();
            _character.IsVisible = false;
            SetInteractionDisabled(true);
        }

        public override void OnStateExit()
        {
            _character.IsVisible = true;
            SetInteractionDisabled(false);
        }

        private void SetInteractionDisabled(bool disabled)
        {
            // Either component may be missing, and each one is touched only when present.
            var interaction = _character.GetComponent<InteractionController>();
            if (interaction != null)
            {
                interaction.IsInteractionDisabled = disabled;
            }

            if (_character.Collider != null)
            {
                _character.Collider.enabled = !disabled;
            }
        }
    }
}
