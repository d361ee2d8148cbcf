/*
 * Carries a worker into a goblin base. Entering cancels its interaction, stops it and unregisters
 * it from the unit controller. Tick then flies it to the base over one second while spinning it,
 * hides it, and hands it to the base with AddCapturedWorker. Exit registers the worker again.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class CapturedByGoblinState : BaseState
    {
        private readonly IWorker _worker;
        private readonly GoblinBase _goblinBase;

        public CapturedByGoblinState(IWorker worker, GoblinBase goblinBase)
        {
            _worker = worker;
            _goblinBase = goblinBase;
        }

        public override IEnumerator Tick()
        {
            var fromRotation = _worker.transform.rotation.eulerAngles;
            var basePos = _goblinBase.transform.position;
            var fromPos = _worker.transform.position;
            float elapsedTime = 0;
            float flyTimer = 1.0f;
            while (elapsedTime < flyTimer)
            {
                elapsedTime += Time.deltaTime;
                // Progress is elapsedTime over flyTimer. Lerp clamps it to 1, so an overshooting
                // last frame still lands on the base.
                var newPos = Vector3.Lerp(fromPos, basePos, elapsedTime / flyTimer);
                _worker.CharacterController.SetCurrentPosition(newPos);
                // Spins 1500 degrees in total, a little over four turns; half-way through, the
                // angle is the start plus 750, taken modulo 360.
                var newAngleY = Mathf.Lerp(fromRotation.y, fromRotation.y + 1500f, elapsedTime / flyTimer) % 360f;
                _worker.transform.rotation = Quaternion.Euler(fromRotation.x, newAngleY, fromRotation.z);
                yield return null;
            }

            // Restores the original rotation so the spin leaves no leftover angle, and places the
            // worker exactly on the base.
            _worker.transform.rotation = Quaternion.Euler(fromRotation);
            _worker.CharacterController.SetCurrentPosition(basePos);
            _worker.CharacterController.IsVisible = false;
            _goblinBase.AddCapturedWorker(_worker);
        }

        public override void OnStateEnter()
        {
            _worker.CurrentTarget?.CancelInteraction();
            _worker.CharacterController.StopMoving();
            CLevelController.Instance.GetUnitController().UnregisterWorker(_worker);
        }

        public override void OnStateExit()
        {
            CLevelController.Instance.GetUnitController().RegisterWorker(_worker);
        }
    }
}
