/*
 * Runs a succubus's roaming phase. Tick wanders between random free road points until at least one
 * worker is charmed. It then returns to the spawn point, puts every charmed worker into
 * AwakeAnimationState and switches to EnemyDieState. Alongside it, a coroutine started on entry
 * looks every frame for a visible scareable worker and switches to SuccubusCastCharm for the first
 * one found. Exiting stops that coroutine.
 */
using System.Collections;
using System.Linq;
using Interactable;
using UnityEngine;

namespace game
{
    public class SuccubusBehaviorState : BaseState
    {
        private readonly Succubus _succubus;
        private InteractableObject _target;

        private int _patrolIndex;
        private Coroutine _charmCoroutine;

        public SuccubusBehaviorState(Succubus succubus)
        {
            _succubus = succubus;
        }

        public override IEnumerator Tick()
        {
            // The charmed count is checked only after each wander move completes.
            while (_succubus.CharmedWorkers.Count == 0)
            {
                yield return _succubus.CharacterController.MoveToPoint(CWaypoints.Instance.GetRandomFreePoint(_succubus.CharacterController.CurrentRoadPoint, true), true);
            }

            yield return _succubus.CharacterController.MoveToPoint(_succubus.SpawnPoint.RoadPoint, true);

            // Workers are woken before the die state is set, so none stays charmed after the
            // succubus leaves.
            _succubus.CharmedWorkers.ForEach(w =>
            {
                w.StateMachine.SetState(new AwakeAnimationState(w));
            });

            _succubus.StateMachine.SetState(new EnemyDieState(_succubus));
        }

        public override void OnStateEnter()
        {
            // The search runs as a separate coroutine on the succubus, so it keeps looking while
            // Tick is busy walking.
            _charmCoroutine = _succubus.StartCoroutine(CharmCoroutine());
        }

        public override void OnStateExit()
        {
            if(_charmCoroutine != null)
            {
                _succubus.StopCoroutine(_charmCoroutine);
            }
        }

        private IEnumerator CharmCoroutine()
        {
            while (true)
            {
                // Each candidate is cast to IScare to test CanBeScared, and FirstOrDefault yields
                // null when none qualifies.
                var firstWorker = _succubus.GetVisibleWorkersWithInterface<IScare>().FirstOrDefault(w => (w as IScare).CanBeScared);
                if (firstWorker != null)
                {
                    _succubus.StateMachine.SetState(new SuccubusCastCharm(_succubus, firstWorker));
                    yield break;
                }

                yield return null;
            }
        }
    }
}
