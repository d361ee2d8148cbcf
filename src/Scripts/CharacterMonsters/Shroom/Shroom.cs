/*
 * The shroom's main state is always a new ShroomBehaviorState for itself.
 */
namespace game
{
    public class Shroom : CEnemy
    {
        public override void GoToMainState()
        {
            StateMachine.SetState(new ShroomBehaviorState(this));
        }
    }
}
