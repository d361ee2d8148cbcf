/*
 * A monster whose main state is BearBehaviorState instead of the default patrol.
 */
namespace game
{
    public class Bear : CEnemy
    {
        public override void GoToMainState()
        {
            StateMachine.SetState(new BearBehaviorState(this));
        }
    }
}
