/*
 * On entry it halts the character and turns it with RotateFace; it adds no per-tick behaviour.
 */
namespace game
{
    public class StandIdleState : BaseState
    {
        private readonly CharacterController _character;

        public StandIdleState(CharacterController character)
        {
            _character = character;
        }

        public override void OnStateEnter()
        {
            _character.StopMoving();
            _character.RotateFace();
        }
    }
}
