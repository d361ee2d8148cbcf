/*
 * A worker whose default state is always a plain IdleState.
 */
namespace game
{
    public class BaseHero : AbstractWorker
    {
        public override void ToDefaultState()
        {
            CharacterController.StateMachine.SetState(new IdleState(this));
        }
    }
}
