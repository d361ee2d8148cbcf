/*
 * State in which a robbed squirrel caravan hurries back to its start point at speed 4 and then
 * becomes invisible and disabled. Leaving the state restores its normal speed.
 */
using System.Collections;

namespace game
{
    public class SquirrelCaravanRobbedState : BaseState
    {
        private readonly SquirrelCaravan squirrelCaravan;

        public SquirrelCaravanRobbedState(SquirrelCaravan squirrelCaravan)
        {
            this.squirrelCaravan = squirrelCaravan;
        }

        public override IEnumerator Tick()
        {
            yield return squirrelCaravan.MoveToPoint(squirrelCaravan.CaravanStartPoint, false);
            squirrelCaravan.StateMachine.SetState(new InvisibleDisabledState(squirrelCaravan));
        }

        public override void OnStateEnter()
        {
            squirrelCaravan.Speed = 4f;
        }

        public override void OnStateExit()
        {
            squirrelCaravan.ResetSpeed();
        }
    }
}
