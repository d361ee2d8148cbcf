/*
 * Ground worker that can be scared, stunned or infected, with all three gated by CanBeScared.
 * CanBeScared rejects other worker types, invisible or shielded workers and a fixed list of
 * states. Each reaction cancels the current target's interaction before switching state.
 * StopWorking carries an unenchanted pig away instead of doing the base stop. Init makes visible
 * workers play a happy animation when the level finishes.
 */
using UnityEngine;

namespace game
{
    public class Worker : AbstractWorker, IScare, IStun, IInfect
    {
        public bool WasScaredRecently { get; set; }

        public override void ToDefaultState()
        {
            CharacterController.StateMachine.SetState(new IdleState(this));
        }

        public override void StopWorking()
        {
            // A target with a Pig that is not an enchanted worker gets carried; any other target,
            // or no target, falls through to the base stop.
            if (CurrentTarget?.gameObject.GetComponent<Pig>() != null && !CurrentTarget.gameObject.GetComponent<Pig>().IsEnchantedWorker)
            {
                // The carry state is created while CurrentTarget still refers to the pig, before
                // RemoveTarget runs.
                CharacterController.StateMachine.SetState(new WorkerCarryPigState(this,CurrentTarget.gameObject.GetComponent<Pig>()));
                RemoveTarget(CurrentTarget);    
            }
            else
            {
                base.StopWorking();
            }
        }

        public void StunMe(Interactable.InteractableObject stunPrefab = null)
        {
            if (!CanBeScared)
            {
                return;
            }
            
            CurrentTarget?.CancelInteraction();
            if (stunPrefab == null)
            {
                stunPrefab = CLevelController.Instance.StunInteractablePrefab;
            }
            CharacterController.StateMachine.SetState(new StunnedState(this, stunPrefab));
        }

        public bool CanBeStunned => CanBeScared;

        /// <summary>
        /// Returns false and changes nothing when the worker cannot be scared.
        /// </summary>
        public bool ScareMe()
        {
            if (!CanBeScared)
            {
                return false;
            }

            CurrentTarget?.CancelInteraction();
            CharacterController.StateMachine.SetState(new ScaredState(this));
            return true;
        }

        public bool CanBeScared
        {
            get
            {
                // These are exact type checks, so any state not listed here, including a subclass
                // of a listed one, allows the reaction.
                var stateType = CharacterController.StateMachine.CurrentState.GetType();
                return WorkerType == E_PEOPLE_TYPE.E_WORKER
                       && !CharacterController.HasActiveEffect(typeof(InvisibilityEffect))
                       && !CharacterController.HasActiveEffect(typeof(ShieldEffect))
                       && stateType != typeof(HomeIdleState)
                       && stateType != typeof(BlockedState)
                       && stateType != typeof(ScaredState)
                       && stateType != typeof(StunnedState)
                       && stateType != typeof(WorkerStonedState)
                       && stateType != typeof(WorkerTrappedState)
                       && stateType != typeof(WorkerCharmedState)
                       && stateType != typeof(WorkerAnimationWaitState)
                       && stateType != typeof(CapturedByGoblinState)
                       && stateType != typeof(WorkerFreedFromCaveState)
                       && stateType != typeof(WorkerCarryPigState)
                       && stateType != typeof(BuildingWorkingState)
                       && stateType != typeof(WorkerWerewolfState)
                       && stateType != typeof(InfectedState)
                       && stateType != typeof(WaitForWampireState);
            }
        }

        protected override void Init()
        {
            base.Init();

            // Each worker adds its own listener, and workers that are not visible at the end keep
            // their current state.
            CLevelController.Instance.OnLevelFinished.AddListener(() =>
            {
                if (CharacterController.IsVisible)
                {
                    CharacterController.StateMachine.SetState(new HappyAnimationState(this));
                }
            });
        }


        public bool CanBeInfected => CanBeScared;

        public void InfectMe()
        {
            if (!CanBeInfected) return;
            
            // A worker carrying a bag hands it to the level's resources first, so its contents are
            // kept before the infected state is set.
            if (CharacterController.StateMachine.CurrentState.GetType() == typeof(MoveWithBagState))
            {
                CLevelController.Instance.AddResources(Bag);
                Bag = null;
                ToDefaultState();
            }
           
            CurrentTarget?.CancelInteraction();
            CharacterController.StateMachine.SetState(new InfectedState(this));
        }
    }
}
