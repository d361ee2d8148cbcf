/*
 * Coroutine state that sends the character to wreck every altar it can reach, then walks home and
 * restarts after a delay. Tick looks for the first altar whose state is set, not already "repair",
 * and reachable with no dangerous road point on the way. DestroyAltar breaks each such altar in
 * turn. When none is left, a fresh instance of this state replaces the running one.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class ArgaveinBehavior : BaseState
    {
        private readonly Argavein _argavein;
        private Interactable.InteractableObject _target;
        private int _patrolIndex;
        private const string AltarRepairState = "repair";
        
        public ArgaveinBehavior(Argavein argavein)
        {
            _argavein = argavein;
        }

        public override IEnumerator Tick()
        {
            while (true)
            {
                // Yields once per pass, so the altar search runs at most once a frame.
                yield return null;
                var altar = _argavein.Altars.Find(t =>
                    t.CurrentStateData != null && t.CurrentStateData.StateName != AltarRepairState &&
                    CWaypoints.Instance.GetRoadDangerousPoint(_argavein.CharacterController.CurrentRoadPoint,
                        t.RoadPoint, false) == null
                );
                if (altar != null)
                {
                    yield return DestroyAltar(altar);
                }
                else
                {
                    break;
                }
            }

            yield return _argavein.CharacterController.MoveToPoint(_argavein.HomePoint);
            yield return new WaitForSeconds(_argavein.AltarsCheckDelay);
            // A new instance restarts Tick from the top, so altars that were repaired meanwhile
            // are found again on the next round.
            _argavein.StateMachine.SetState(new ArgaveinBehavior(_argavein));
        }

        private IEnumerator DestroyAltar(Interactable.InteractableObject altar)
        {
            yield return _argavein.CharacterController.MoveToPoint(altar.RoadPoint);
            var animator = _argavein.CharacterController.Animator;
            animator.Play("attack");
            // Skipping one frame lets the animator enter the attack clip before its normalized
            // time is read.
            yield return null;
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.7f) {
                yield return null;
            }
            // The altar breaks at 70% of the attack clip, not at its end: interaction is
            // cancelled, the state is set to "repair" and the indicator is broken.
            altar.CancelInteraction();
            altar.StatesApi.SetStateByName(AltarRepairState);
            altar.GetComponentInChildren<AltarIndicator>().Break();
            // Also ends if the animator leaves the attack state early, so the wait cannot hang.
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f
                   && animator.GetCurrentAnimatorStateInfo(0).IsName("attack")) {
                yield return null;
            }
            
            _argavein.CharacterController.StopMoving();
        }
    }
}
