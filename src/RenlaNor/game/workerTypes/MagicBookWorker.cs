/*
 * Drives a flying book worker through its state machine; it is free while in FlyingWorkerIdleState
 * or HomeIdleState. Init records the starting position as home and a fixed home rotation after the
 * base setup.
 */
using UnityEngine;

namespace game
{
    public class MagicBookWorker : AbstractWorker
    {
        public Vector3 BookHomePos{get;private set;}
        public Vector3 BookHomeRotation {get; private set;}

        public override void ToDefaultState()
        {   

            // Passes true to the idle state only when leaving WorkingState; a null current state
            // counts as not arrived.
            bool arrivedToHomePoint = CharacterController.StateMachine.CurrentState != null && CharacterController.StateMachine.CurrentState.GetType() == typeof(WorkingState);
            CharacterController.StateMachine.SetState(new FlyingWorkerIdleState(this, arrivedToHomePoint));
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

        protected override void Init()
        {
            base.Init();
            BookHomePos= transform.position;
            BookHomeRotation= new Vector3(-50,-50);
        }
    }
}
