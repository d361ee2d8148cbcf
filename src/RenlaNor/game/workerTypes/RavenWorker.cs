/*
 * Drives a raven worker whose default state is always FlyingWorkerIdleState with arrived set to
 * false. It is free in that state or in HomeIdleState, and AddTarget records the target and flies
 * to it.
 */
using Interactable;
using UnityEngine;

namespace game
{
    public class RavenWorker : AbstractWorker
    {
        public override void ToDefaultState()
        {

            CharacterController.StateMachine.SetState(new FlyingWorkerIdleState(this, false));


        }

        public override bool IsFree()
        {
            return CharacterController.StateMachine.CurrentState.GetType() == typeof(FlyingWorkerIdleState) || CharacterController.StateMachine.CurrentState.GetType() == typeof(HomeIdleState);
        }

        public override void AddTarget(IWorkerTarget target)
        {
            CurrentTarget = target;
            CharacterController.StateMachine.SetState(new FlyingToWork(this, target));
        }
    }
}
