/*
 * Keeps an infected worker wandering among random waypoints at walk speed. Tick spawns an
 * infection interactable at the worker's "stoned_pos" child. When all of that interactable's
 * states finish, the worker returns to its default state and the object is destroyed. Interacting
 * with it sets a stop flag that ends the wandering and snaps the worker to the nearest waypoint.
 * OnStateEnter and OnStateExit switch the infected animation and particle effect on and off.
 * OnStateExit also destroys the interactable if it still exists.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class InfectedState : BaseState
    {
        /// <summary>
        /// Wandering duration in seconds.
        /// </summary>
        private const float InfectedTime = 30f;
        private float _timePassed = 0;
        private readonly IWorker _worker;
        private Interactable.InteractableObject infectionInteractable;
        private static readonly int IsInfected = Animator.StringToHash("IsInfected");

        public InfectedState( IWorker worker)
        {
            _worker = worker;
        }

        public override IEnumerator Tick()
        {
            var stopTrigger = false;
            yield return null;
            // Created only after the one-frame delay; OnStateExit's null check covers an exit
            // before this point.
            infectionInteractable = Object.Instantiate(CLevelController.Instance.VampireInfectionPrefab, _worker.transform);
            infectionInteractable.transform.position = _worker.transform.Find("stoned_pos").position;
            infectionInteractable.StatesApi.OnAllStatesFinished.AddListener(() =>
            {
                _worker.ToDefaultState();
                Object.Destroy(infectionInteractable.gameObject);
            });
            // Deadline in level time: entering at 12 s gives 42 s.
            var endTime = Time.timeSinceLevelLoad + InfectedTime;

            infectionInteractable.HandleInteractionDelegates.Add(() =>
            {
                endTime += InfectedTime;
                stopTrigger = true;
                _worker.CharacterController.MoveStraightToPoint(_worker.CharacterController.Waypoints.GetNearPoint(_worker.transform.position));
                _worker.CharacterController.StopMoving();
            });
            // Each pass picks a fresh random free point; the loop ends on interaction or at the
            // deadline. Tick itself does not leave the state afterwards.
            while (!stopTrigger && Time.timeSinceLevelLoad < endTime)
            {
                var randomPoint = CWaypoints.Instance.GetRandomFreePoint(_worker.CharacterController.CurrentRoadPoint);
                // Also checks stopTrigger so that an interaction interrupts the current walk
                // instead of waiting for it to finish.
                System.Func<bool> isMovementStopped = () => stopTrigger ||
                                                            CWaypoints.Instance.GetRoadDangerousPoint(
                                                                _worker.CharacterController.CurrentRoadPoint,
                                                                randomPoint) != null;
                yield return _worker.CharacterController.MoveToPoint(randomPoint, true, isMovementStopped);
            }

            _worker.CharacterController.StopMoving();
        }

        public override void OnStateEnter()
        {
            _worker.CharacterController.StopMoving();
            _worker.SetSpeedMode(WorkerSpeedMode.WALK);
            _worker.CharacterController.SetEffectByName(CharacterController.ParticleEffects.INFECTED, true);
            _worker.CharacterController.Animator.SetBool(IsInfected, true);
            ((IScare)_worker).WasScaredRecently = true;
            GameController.Instance.GetSoundManager().PlayOneShotSound("worker_infected");
        }

        public override void OnStateExit()
        {
            if (infectionInteractable != null)
            {
                Object.Destroy(infectionInteractable.gameObject);
            }
            _worker.CharacterController.Animator.SetBool(IsInfected, false);
            _worker.CharacterController.SetEffectByName(CharacterController.ParticleEffects.INFECTED, false);
        }
        
        
     
    }
}
